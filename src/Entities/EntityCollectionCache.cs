using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    /// <summary>
    /// Every row of T's table, cached and reloaded when the table is written to (or on ForceUpdate); OnUpdate is raised after each reload.
    /// </summary>
    public class EntityCollectionCache<T> where T : iEntity, new()
    {
        readonly CacheMethodOutput<List<T>> _cache;
        List<T> _last;

        public EntityCollectionCache()
        {
            _cache = new CacheMethodOutput<List<T>>
            {
                Dependencies = [new T().MetaDataTable.PrimaryKey],
                MethodCall = () =>
                {
                    using var entityHelper = EntityHelper.Create();
                    return entityHelper.FetchCollection<T>();
                }
            };
        }

        public List<T> Collection => GetObject();

        public List<T> GetObject()
        {
            var collection = _cache.GetObject();
            bool reloaded;
            lock (_cache)
            {
                reloaded = !ReferenceEquals(collection, _last);
                _last = collection;
            }
            if (reloaded) OnUpdate?.Invoke();
            return collection;
        }

        public void ForceUpdate()
        {
            _cache.ForceUpdate();
            GetObject();
        }

        public event Action OnUpdate;
    }
}
