// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): EntityHelper, the unit of work.
namespace QuaraNo.Orm.Entities
{
    /// <summary>
    /// Reads and writes entities in the registered store. Writes apply at once (so reads see them); inside a
    /// transaction each write is logged and undone on rollback (dispose without Commit).
    /// </summary>
    public class EntityHelper : IDisposable
    {
        public sealed class EntityHelperTransAction : IDisposable
        {
            readonly EntityHelper _h;
            internal EntityHelperTransAction(EntityHelper h) { _h = h; }
            public void Dispose() { if (_h._tx == this) _h.Rollback(); }
        }

        static readonly Lazy<EntityProviderHandler> Fallback = new(() => new EntityProviderHandler(new EntityProviderHandlerSettings()));
        readonly EntityProviderHandler _handler;
        readonly Store _store;
        EntityHelperTransAction _tx;
        readonly List<(MetaTable T, uint Id, object[] Old)> _undo = new();

        EntityHelper(EntityProviderHandler handler) { _handler = handler; _store = handler.Store; }
        /// <summary>Uses the handler registered by RegisterGlobal (an in-memory store when none is).</summary>
        public static EntityHelper Create() => new(EntityProviderHandler.Global ?? Fallback.Value);
        internal static Store GlobalStore => (EntityProviderHandler.Global ?? Fallback.Value).Store;
        public void Dispose() { if (_tx != null) Rollback(); }
        public IEntityProviderHandler Provider => _handler;
        public QueryCommandTimeout CommandTimeout { get; set; }
        public bool InTransaction => _tx != null;
        public EntityHelperTransAction Transaction() => _tx ??= new EntityHelperTransAction(this);
        public event Action OnBeforeCommit;
        public event Action OnCommitSuccesfull;

        public void Commit()
        {
            try { OnBeforeCommit?.Invoke(); }
            catch { Rollback(); throw; }
            _undo.Clear(); _tx = null;
            var done = OnCommitSuccesfull;
            OnBeforeCommit = null; OnCommitSuccesfull = null;
            done?.Invoke();
        }

        void Rollback()
        {
            lock (_store.Sync) for (int i = _undo.Count - 1; i >= 0; i--) _store.Put(_undo[i].T, _undo[i].Id, _undo[i].Old);
            _undo.Clear(); _tx = null; OnBeforeCommit = null; OnCommitSuccesfull = null;
        }

        void Write(MetaTable t, uint id, object[] row)
        {
            var old = _store.Put(t, id, row);
            if (_tx != null) _undo.Add((t, id, old));
        }

        public bool TestConnection() => _handler.TestConnection().OK;

        /// <summary>Checks that every field the query names belongs to one of its tables.</summary>
        public void ValidateSchema(Query query)
        {
            var p = query.Parameters;
            var tables = new[] { (MetaTable)p.Table }.Concat(p.Joins.Select(j => j.Table ?? j.A?.Table)).Concat(p.Joins.Select(j => j.B?.Table)).ToHashSet();
            var bad = p.Fields.Cast<EntityField>().Concat(p.OrderBy.Select(o => o.Field)).Concat(p.Group).Concat(p.Conditions.SelectMany(Condition.FieldsOf))
                .FirstOrDefault(f => !tables.Contains(f.Table));
            if (bad is not null) throw new InvalidOperationException($"Field {bad} is not part of the query");
        }

        static MetaTable TableOf<T>() where T : iEntity, new() => (MetaTable)new T().MetaDataTable;
        static Query QueryFor(iMetaDataTable table, ICondition condition, OrderByCollection orderBy = null)
        {
            var q = new Query().SetTable(table).AddCondition(condition);
            if (orderBy != null) q.OrderBy.Add(orderBy);
            return q;
        }
        internal RowSet Run(Query query, iMetaDataTable table = null)
        {
            var p = query.Parameters;
            if (p.Table == null && table != null) { p = p.Copy(); p.Table = table; }
            return QueryEngine.Run(p, _store);
        }

        /// <summary>The distinct rows of T's table in a result, as entities.</summary>
        List<T> Entities<T>(Query query) where T : iEntity, new()
        {
            var t = TableOf<T>();
            var rs = Run(query, t);
            int slot = Math.Max(0, rs.Slot(t));
            var seen = new HashSet<object[]>();
            var list = new List<T>();
            foreach (var r in rs.Rows)
            {
                var v = r[slot];
                if (v == null || !seen.Add(v)) continue;
                var e = new T();
                var b = (EntityBase)(object)e;
                b.Values = (object[])v.Clone();
                b.Loaded(true);
                list.Add(e);
            }
            return list;
        }

        public T FetchEntity<T>(ICondition condition, OrderByCollection orderBy = null) where T : iEntity, new() => FetchEntity<T>(QueryFor(TableOf<T>(), condition, orderBy));
        public T FetchEntity<T>(Query query) where T : iEntity, new() => Entities<T>(query).FirstOrDefault();
        public List<T> FetchCollection<T>() where T : iEntity, new() => FetchCollection<T>((ICondition)null);
        public List<T> FetchCollection<T>(ICondition condition) where T : iEntity, new() => Entities<T>(QueryFor(TableOf<T>(), condition));
        public List<T> FetchCollection<T>(ICondition condition, OrderByCollection orderBy) where T : iEntity, new() => Entities<T>(QueryFor(TableOf<T>(), condition, orderBy));
        public List<T> FetchCollection<T>(Query query) where T : iEntity, new() => Entities<T>(query);
        public List<T> FetchEntitiesByQuery<T>(Query query) where T : iEntity, new() => Entities<T>(query);

        public List<T> FetchListSingleField<T>(iEntityField field) => FetchListSingleField<T>(field, (ICondition)null);
        public List<T> FetchListSingleField<T>(iEntityField field, ICondition condition) => FetchListSingleField<T>(field, condition, null);
        public List<T> FetchListSingleField<T>(iEntityField field, ICondition condition, OrderByCollection orderBy) => FetchListSingleField<T>(field, QueryFor(field.Field.Parent, condition, orderBy));
        /// <summary>The column's value per row (duplicates kept; nulls skipped for non-nullable value types).</summary>
        public List<T> FetchListSingleField<T>(iEntityField field, Query query)
        {
            var f = (EntityField)field.Field;
            var rs = Run(query, f.Table);
            var list = new List<T>();
            foreach (var r in rs.Rows)
            {
                var v = Conv.To(typeof(T), rs.Get(r, f));
                if (v != null) list.Add((T)v);
                else if (default(T) == null) list.Add(default);
            }
            return list;
        }

        public List<T> FetchProjection<T>(EntityProjectorMapping<T> mapping, Query query) where T : new()
        {
            var rs = Run(query, mapping.Fields().FirstOrDefault()?.Parent);
            return rs.Rows.Select(r => mapping.Map(f => rs.Get(r, f))).ToList();
        }

        /// <summary>Calls back once per row with every column of every table in the query.</summary>
        public void FetchWithDelegate(Query query, FetchDelegate callback)
        {
            var rs = Run(query);
            for (int i = 0; i < rs.Rows.Count; i++) callback(i, rs.Values(rs.Rows[i]));
        }

        public T CreateEntity<T>(Dictionary<iMetaDataField, object> values) where T : iEntity, new()
        {
            var e = new T();
            ((EntityBase)(object)e).SetValues(values);
            return e;
        }

        public int Count(Query query) => Run(query).Rows.Count;
        public int Count<T>(Query query) where T : iEntity, new() => Run(query, TableOf<T>()).Rows.Count;
        public int Count<T>(ICondition condition) where T : iEntity, new() => Count(QueryFor(TableOf<T>(), condition));

        /// <summary>Inserts a new entity (assigning its auto key) or updates the changed columns of a stored one.</summary>
        public ProviderResult Save(iEntity entity)
        {
            var e = (EntityBase)entity;
            var t = e.Table;
            lock (_store.Sync)
            {
                uint id = e.Values[t.Pk.Index] is { } k ? Convert.ToUInt32(k) : 0;
                var current = id == 0 ? null : _store.Get(t, id);
                object[] row;
                if (e.IsNew || current == null)
                {
                    if (current != null) return Fail($"Duplicate entry '{id}' for key 'PRIMARY' in {t.Name}");
                    if (id == 0) id = _store.NewId(t);
                    row = (object[])e.Values.Clone();
                    foreach (var c in t.Cols)
                        if (row[c.Index] == null && c.StoreType.IsValueType && c.FieldType == c.StoreType) row[c.Index] = Activator.CreateInstance(c.StoreType);
                    row[t.Pk.Index] = id;
                }
                else
                {
                    if (!e.IsDirty) return new ProviderResult { OK = true };
                    row = (object[])current.Clone();
                    for (int i = 0; i < row.Length; i++) if (e.Assigned[i]) row[i] = e.Values[i];
                }
                foreach (var (name, fields) in t.Uniques)
                    if (fields.All(f => row[f.Index] != null) && _store.Rows(t).Any(o => Convert.ToUInt32(o[t.Pk.Index]) != id && fields.All(f => Conv.Compare(o[f.Index], row[f.Index]) == 0)))
                        return Fail($"Duplicate entry for unique key '{name}' in {t.Name}");
                Write(t, id, row);
                e.Values = (object[])row.Clone();
                e.Loaded(true);
                return new ProviderResult { OK = true, Sql = $"{(current == null ? "INSERT INTO" : "UPDATE")} {t.Name} (id={id})" };
            }
        }

        ProviderResult Fail(string error) => _handler.Log(new() { OK = false, Error = error });

        public bool Delete(iEntity entity)
        {
            var e = (EntityBase)entity;
            if (e.Values[e.Table.Pk.Index] is not { } k) return false;
            lock (_store.Sync)
            {
                uint id = Convert.ToUInt32(k);
                if (_store.Get(e.Table, id) == null) return false;
                Write(e.Table, id, null);
            }
            e.Loaded(false);
            return true;
        }

        /// <summary>The ids of T's table matched by a query.</summary>
        List<uint> Ids(MetaTable t, Query query)
        {
            var rs = Run(query, t);
            return rs.Rows.Select(r => rs.Get(r, t.Pk)).Where(v => v != null).Select(Convert.ToUInt32).Distinct().ToList();
        }

        public int DeleteEntities<T>(ICondition condition) where T : iEntity, new() => DeleteEntities<T>(QueryFor(TableOf<T>(), condition));
        public int DeleteEntities<T>(Query query) where T : iEntity, new()
        {
            var t = TableOf<T>();
            lock (_store.Sync)
            {
                var ids = Ids(t, query);
                foreach (var id in ids) Write(t, id, null);
                return ids.Count;
            }
        }

        public int UpdateDirect<T>(T template, ICondition condition) where T : iEntity => UpdateDirect(template, QueryFor(template.MetaDataTable, condition));
        /// <summary>Writes the template's assigned fields (nulls included) into every matching row.</summary>
        public int UpdateDirect<T>(T template, Query query) where T : iEntity
        {
            var e = (EntityBase)(object)template;
            var values = new FieldValueCollection();
            foreach (var c in e.Table.Cols) if (e.Assigned[c.Index] && !ReferenceEquals(c, e.Table.Pk)) values[c].Value = e.Values[c.Index];
            return Update(e.Table, values, query);
        }
        public int UpdateDirect(iMetaDataTable table, FieldValueCollection values, ICondition condition) => Update((MetaTable)table, values, QueryFor(table, condition));

        int Update(MetaTable t, FieldValueCollection values, Query query)
        {
            if (values.Values.Count == 0) return 0;
            lock (_store.Sync)
            {
                var ids = Ids(t, query);
                foreach (var id in ids)
                {
                    var row = (object[])_store.Get(t, id).Clone();
                    var source = (object[])row.Clone();
                    foreach (var (f, v) in values.Values)
                        row[f.Index] = Conv.To(f.StoreType, v.Value is SqlExpression x ? x.Evaluate(c => c.Table == t ? source[c.Index] : null) : v.Value);
                    Write(t, id, row);
                }
                return ids.Count;
            }
        }
    }
}
