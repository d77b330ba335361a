// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): method output cached until its tables change.
namespace QuaraNo.Orm.Entities
{
    /// <summary>
    /// Caches a method's result; it is recomputed on first use, after ForceUpdate, after TimeoutSeconds, or when a
    /// table of any dependency field was written (per-table write counters of the store, checked on every call).
    /// </summary>
    public class CacheMethodOutput<T>
    {
        readonly object _sync = new();
        T _value;
        bool _valid;
        DateTime _at;
        long[] _versions;

        public List<iEntityField> Dependencies { get; set; }
        public Func<T> MethodCall { get; set; }
        public uint? TimeoutSeconds { get; set; }

        public T GetObject() => GetObject(MethodCall);

        public T GetObject(Func<T> method)
        {
            lock (_sync)
            {
                var versions = Versions();
                if (_valid && (TimeoutSeconds is not > 0 || DateTime.UtcNow - _at < TimeSpan.FromSeconds(TimeoutSeconds.Value)) && (_versions ?? []).SequenceEqual(versions))
                    return _value;
                _value = method();
                _valid = true; _at = DateTime.UtcNow; _versions = versions;
                return _value;
            }
        }

        long[] Versions()
        {
            var store = EntityHelper.GlobalStore;
            return (Dependencies ?? []).Select(d => d?.Field is EntityField f ? store.Version(f.Table) : 0).ToArray();
        }

        public void ForceUpdate() { lock (_sync) _valid = false; }
    }
}
