/*
 * Writes mutation tracking records and finds or creates the named sources they belong to. The Log
 * overloads funnel into the one taking a request context, an EntityHelper and a source entity.
 * That overload saves a TrackMutationsEntity with the request's account, the source id, the
 * mutated id, the mutation type and the current time. Overloads without an EntityHelper create one
 * and dispose it after use. Overloads given a source name resolve it through GetOrCreateSource,
 * which reads a shared cache of sources first and takes a lock and touches the database only on a
 * cache miss.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Threading;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations
{
    public class MutationLoggerHelper : ICacheControl
    {
        public readonly ApplicationLogging ApplicationLogging;

        /// <summary>
        /// Shared cache of source rows; GetOrCreateSource reads it and refreshes it after a miss.
        /// </summary>
        public readonly EntityCollectionCache<TrackMutationSourceEntity> SourceCache;
        public readonly ILock<TrackMutationSourceEntity, int> TrackMutationSourceEntityLock;
        public readonly ILock<CmsInstanceEntity, int> CmsInstantEntityLock;

        public MutationLoggerHelper(
            EntityCollectionCache<TrackMutationSourceEntity> trackMutationSourceEntityCache,
            ApplicationLogging applicationLogging,
            ILock<TrackMutationSourceEntity, int> trackMutationSourceEntityLock,
            ILock<CmsInstanceEntity, int> cmsInstantEntityLock
        )
        {
            ApplicationLogging = applicationLogging;
            SourceCache = trackMutationSourceEntityCache;
            TrackMutationSourceEntityLock = trackMutationSourceEntityLock;
            CmsInstantEntityLock = cmsInstantEntityLock;

        } 
        public void ForceUpdate()
        {
            SourceCache.ForceUpdate();
        }

        public delegate void OnCreateInitialize(EntityHelper entityHelper, TrackMutationSourceEntity source);

        /// <summary>
        /// Runs execute while holding the instance lock keyed by clientID's hash code; equal IDs
        /// share a key, and different IDs whose hashes collide also wait for each other.
        /// </summary>
        public virtual void LockByClientID(string clientID, Action<CancellationToken> execute)
        {
            CmsInstantEntityLock.DefaultWaitForLock(clientID.GetHashCode(), cancellation =>
            {
                execute?.Invoke(cancellation);
            });
        }
        [Obsolete]
        public void Log(string source, uint id, TypeOfMutation mutation)
        {
            Log((CmsRequestContext?)null, source, id, mutation);
        }
        [Obsolete]
        public virtual void Log(string source, List<uint> ids, TypeOfMutation mutation)
        {
            // A null or empty source name throws NullReferenceException; one EntityHelper is
            // shared by every id in the list, and each id is saved as its own record.
            if (string.IsNullOrEmpty(source)) throw new NullReferenceException();
            using (var entityHelper = EntityHelper.Create())
            {
                foreach (var id in ids)
                    Log(entityHelper, source, id, mutation);
            }
        }

        public virtual void Log(CmsRequestContext? requestContext, string source, uint id, TypeOfMutation mutation)
        {
            if (string.IsNullOrEmpty(source)) throw new NullReferenceException();
            using (var entityHelper = EntityHelper.Create())
            {
                Log(requestContext, entityHelper, source, id, mutation);
            }
        }        
        [Obsolete]
        public virtual void Log(EntityHelper entityHelper, string source, uint id, TypeOfMutation mutation)
        {
            Log((CmsRequestContext?)null, entityHelper, source, id, mutation);
        }        
        public virtual void Log(CmsRequestContext? requestContext, EntityHelper entityHelper, string source, uint id, TypeOfMutation mutation)
        {
            if (string.IsNullOrEmpty(source)) throw new NullReferenceException();
            // An unknown name creates its source row here, so logging against a new name also
            // registers that source.
            var sourceEntity = GetOrCreateSource(entityHelper, source);
            if (sourceEntity != null) Log(requestContext, entityHelper, sourceEntity, id, mutation);

        }
        [Obsolete]
        public virtual void Log(TrackMutationSourceEntity source, uint id, TypeOfMutation mutation)
        {
            Log((CmsRequestContext?)null, source, id, mutation);
        }  
        public virtual void Log(CmsRequestContext? requestContext, TrackMutationSourceEntity source, uint id, TypeOfMutation mutation)
        {
            using (var entityHelper = EntityHelper.Create())
            {
                Log(requestContext, entityHelper, source, id, mutation);
            }
        }
        [Obsolete]
        public virtual void Log(TrackMutationSourceEntity source, List<uint> ids, TypeOfMutation mutation)
        {
            Log((CmsRequestContext?)null, source, ids, mutation);
        }
        [Obsolete]
        public virtual void Log(CmsRequestContext? requestContext, TrackMutationSourceEntity source, List<uint> ids, TypeOfMutation mutation)
        {
            using (var entityHelper = EntityHelper.Create())
            {
                foreach (var id in ids) Log(entityHelper, source, id, mutation);
            }
        }
        [Obsolete]
        public virtual void Log(EntityHelper entityHelper, TrackMutationSourceEntity source, uint id, TypeOfMutation mutation)
        {
            Log((CmsRequestContext?)null, entityHelper, source, id, mutation);
        }
        public virtual void Log(CmsRequestContext? requestContext, EntityHelper entityHelper, TrackMutationSourceEntity? source, uint id, TypeOfMutation mutation)
        {
            // A source that does not pass Exists() throws NullReferenceException before anything
            // is saved.
            if (!source.Exists()) throw new NullReferenceException();
            entityHelper.Save(new TrackMutationsEntity
            {
                FkAccount = requestContext?.Account?.Id,
                FkSource = source.Id,
                FkMutation = id,
                Mutation = mutation,
                DateModified = DateTime.Now
            });
        }        
        /// <summary>
        /// Gets a source by name or creates a new source by name
        /// </summary>
        /// <param name="entityHelper">The entity helper</param>
        /// <param name="source">The name of the source to lookup or create</param>
        public virtual TrackMutationSourceEntity GetOrCreateSource(EntityHelper entityHelper, string source)
        {
            return GetOrCreateSource(entityHelper, source, null);
        }
        public virtual TrackMutationSourceEntity GetOrCreateSource(EntityHelper entityHelper, string source, OnCreateInitialize? callback)
        {
            // The cache is matched case-insensitively, while the database lookup below compares
            // the normalized name with ==.
            var sourceEntity = SourceCache.GetObject().FirstOrDefault(m => string.Equals(m.Source, source, StringComparison.OrdinalIgnoreCase));
            if (sourceEntity == null)
            {
                //new source to add? we need to wait till finish
                TrackMutationSourceEntityLock.DefaultWaitForLock(source.GetHashCode(), (cancellation) =>
                {
                    // The outer source variable is replaced, so the normalized name is both the
                    // lookup key and the value stored on a new row.
                    source = source.NormalizeResponse(TrackMutationSourceFields.Source);
                    sourceEntity = entityHelper.FetchEntity<TrackMutationSourceEntity>(TrackMutationSourceFields.Source == source);
                    if (sourceEntity == null)
                    {
                        sourceEntity = new TrackMutationSourceEntity { Source = source, DateCreated = DateTime.Now, DateModified = DateTime.Now };
                        var savedProvider = entityHelper.Save(sourceEntity);
                        // A failed save logs the error and its SQL and returns from the lambda
                        // early, skipping both the callback and the cache refresh.
                        if (!savedProvider.OK)
                        {
                            ApplicationLogging.Log("MutationLoggerHelper", $"Failed to update mutation source: {savedProvider.Error}. Sql: {savedProvider.Sql}", ApplicationLoggingLevel.Error);
                            return;
                        };
                        // The callback runs only for a source created and saved here, on the same
                        // EntityHelper.
                        callback?.Invoke(entityHelper, sourceEntity);
                    }
                    // Refreshes the cache even when the row was found in the database rather than
                    // created, so the next lookup for this name hits the cache.
                    SourceCache.ForceUpdate();
                });
            }
            return sourceEntity;
        }
    }
}
