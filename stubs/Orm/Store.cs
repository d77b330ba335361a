// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): the LiteDB store and the provider handler.
using LiteDB;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    /// <summary>
    /// Each table is a LiteDB collection named after it; a document holds the table's columns by name, the key as _id.
    /// Tables are mirrored in memory on first use (rows are immutable arrays, replaced on write) and written through.
    /// Several processes may share the file (Connection=shared): the collection _versions holds per table a change
    /// counter (Stamp) and the highest id handed out (LastId); a mirror is reloaded when the file's counter moved.
    /// </summary>
    internal sealed class Store
    {
        sealed class Data { public SortedDictionary<uint, object[]> Rows = new(); public uint LastId; public long Version, Stamp; public ILiteCollection<BsonDocument> Col; }
        internal readonly object Sync = new();
        readonly string _connection;
        LiteDatabase _db;
        readonly Dictionary<MetaTable, Data> _tables = new();
        static readonly Dictionary<string, Store> Shared = new();

        Store(string connection) { _connection = connection; }

        /// <summary>One store per database file; ":memory:" gets its own each time.</summary>
        internal static Store For(string connection)
        {
            if (new ConnectionString(connection).Filename == ":memory:") return new Store(connection);
            lock (Shared) return Shared.TryGetValue(connection, out var s) ? s : Shared[connection] = new Store(connection);
        }

        LiteDatabase Db => _db ??= new LiteDatabase(_connection);
        ILiteCollection<BsonDocument> Stamps => Db.GetCollection("_versions");
        BsonDocument Stamp(MetaTable t) => Stamps.FindById(t.Name) ?? new BsonDocument { ["_id"] = t.Name };

        /// <summary>Runs f in a LiteDB transaction; in shared mode that holds the file's mutex, so no other process writes in between.</summary>
        T Atomic<T>(Func<T> f)
        {
            Db.BeginTrans();
            try { var r = f(); Db.Commit(); return r; }
            catch { Db.Rollback(); throw; }
        }

        Data Table(MetaTable t)
        {
            long stamp = Stamp(t)["Stamp"].AsInt64;
            if (_tables.TryGetValue(t, out var d) && d.Stamp == stamp) return d;
            // first use, or another process wrote since: (re)load, with a new Version so caches recompute
            d = new Data { Col = Db.GetCollection(t.Name), Stamp = stamp, Version = d == null ? 0 : d.Version + 1 };
            foreach (var doc in d.Col.FindAll())
            {
                var row = new object[t.Cols.Count];
                foreach (var c in t.Cols)
                    if ((ReferenceEquals(c, t.Pk) ? doc["_id"] : doc.TryGetValue(c.Name, out var b) ? b : null) is { IsNull: false } bv)
                        row[c.Index] = Conv.To(c.StoreType, bv.RawValue);
                uint id = Convert.ToUInt32(row[t.Pk.Index]);
                d.Rows[id] = row;
                d.LastId = Math.Max(d.LastId, id);
            }
            return _tables[t] = d;
        }

        internal List<object[]> Rows(MetaTable t) { lock (Sync) return Table(t).Rows.Values.ToList(); }
        internal object[] Get(MetaTable t, uint id) { lock (Sync) return Table(t).Rows.GetValueOrDefault(id); }
        internal long Version(MetaTable t) { lock (Sync) return _tables.ContainsKey(t) ? Table(t).Version : 0; }
        internal uint NewId(MetaTable t)
        {
            lock (Sync) return Atomic(() =>
            {
                var d = Table(t);
                var s = Stamp(t);
                d.LastId = Math.Max(d.LastId, (uint)s["LastId"].AsInt64) + 1;
                s["LastId"] = (long)d.LastId;
                Stamps.Upsert(s);
                return d.LastId;
            });
        }

        /// <summary>Inserts or replaces a row (null removes it); returns the previous row.</summary>
        internal object[] Put(MetaTable t, uint id, object[] row)
        {
            lock (Sync) return Atomic(() =>
            {
                var d = Table(t);
                d.Rows.TryGetValue(id, out var old);
                if (row == null) { d.Rows.Remove(id); d.Col.Delete(new BsonValue((long)id)); }
                else
                {
                    var doc = new BsonDocument { ["_id"] = (long)id };
                    foreach (var c in t.Cols) if (!ReferenceEquals(c, t.Pk)) doc[c.Name] = ToBson(row[c.Index]);
                    d.Col.Upsert(doc);
                    d.Rows[id] = row;
                    d.LastId = Math.Max(d.LastId, id);
                }
                d.Version++;
                var s = Stamp(t);
                s["Stamp"] = d.Stamp = s["Stamp"].AsInt64 + 1;
                Stamps.Upsert(s);
                return old;
            });
        }

        static BsonValue ToBson(object v) => v switch
        {
            null => BsonValue.Null,
            uint u => new BsonValue((long)u),
            ushort or byte or sbyte or short => new BsonValue(Convert.ToInt32(v)),
            ulong ul => new BsonValue((long)ul),
            float f => new BsonValue((double)f),
            Enum e => new BsonValue(Convert.ToInt64(e)),
            TimeSpan ts => new BsonValue(ts.Ticks),
            string or int or long or double or decimal or bool or DateTime or Guid or byte[] => new BsonValue(v),
            _ => new BsonValue(Conv.Str(v)),
        };

        internal ProviderResult Test()
        {
            try { lock (Sync) Db.GetCollectionNames().ToList(); return new ProviderResult { OK = true }; }
            catch (Exception e) { return new ProviderResult { OK = false, Error = e.Message }; }
        }
    }
}

namespace QuaraNo.Orm.Entities
{
    public interface IEntityProviderHandler { ProviderResult TestConnection(); }

    /// <summary>Reads the LiteDB connection string from the setting cms:ConnectionString (relative file names lie under the content root); unset means in-memory.</summary>
    public class EntityProviderHandlerSettings
    {
        public EntityProviderHandlerSettings() { }
        public EntityProviderHandlerSettings(IConfiguration configuration, IHostEnvironment environment = null)
        {
            var value = configuration?["cms:ConnectionString"];
            if (string.IsNullOrWhiteSpace(value)) return;
            var parts = value.Contains('=') ? value.Split(';', StringSplitOptions.RemoveEmptyEntries).ToList() : ["Filename=" + value];
            int i = parts.FindIndex(p => p.Split('=')[0].Trim().Equals("filename", StringComparison.OrdinalIgnoreCase));
            var file = i < 0 ? null : parts[i][(parts[i].IndexOf('=') + 1)..].Trim();
            if (file != null && file != ":memory:" && !Path.IsPathRooted(file))
            {
                parts[i] = "Filename=" + (file = Path.Combine(environment?.ContentRootPath ?? Directory.GetCurrentDirectory(), file));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
            }
            value = string.Join(";", parts);
            ConnectionString = value;
        }
        public string ConnectionString { get; set; } = "Filename=:memory:";
    }

    public class EntityProviderHandler : IEntityProviderHandler
    {
        internal static EntityProviderHandler Global;
        internal readonly Store Store;
        public EntityProviderHandler(EntityProviderHandlerSettings settings) { Store = Store.For((settings ?? new()).ConnectionString); }
        /// <summary>Receives the store's failures (connection test, refused writes).</summary>
        public ILogger Logger { get; set; }
        public IEntityProviderHandler RegisterGlobal() { Global = this; return this; }
        public ProviderResult TestConnection() => Log(Store.Test());
        internal ProviderResult Log(ProviderResult r) { if (!r.OK) Logger?.LogWarning("LiteDB store: {Error}", r.Error); return r; }
    }
}
