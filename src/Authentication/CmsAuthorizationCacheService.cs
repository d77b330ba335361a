/*
 * Wraps the base authorization service with two cached results: the authorization bag returned by
 * Current and a role list per action method. Both caches list DateModified fields of the
 * authorization tables as dependencies. ForceUpdate clears both caches, and FindOrCreate calls it
 * after delegating to the base class so that a newly created authorization shows up on the next
 * read.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Common.Caching;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationCacheService : CmsAuthorizationService, ICacheControl, IForceCacheUpdate
    {
        public CmsAuthorizationCacheService(ICmsAuthorizationContextService authorizationContextService) : base(authorizationContextService)
        {
        }

        /// <summary>
        /// Built on demand by CreateRelationModel, and unlike the role cache below it also carries
        /// a 60-second timeout.
        /// </summary>
        protected virtual CacheMethodOutput<ICmsAuthorizationBag> _cache { get; } = new CacheMethodOutput<ICmsAuthorizationBag>()
        {
            Dependencies = new List<iEntityField>() {
                AuthorizationFields.DateModified,
                AuthorizationRelationFields.DateModified,
                DomainAuthorizationRolesFields.DateModified,
                DomainFields.DateModified,
            },
            TimeoutSeconds = 60,
        };

        /// <summary>
        /// The cached object is the whole dictionary from action method to role ids, so
        /// invalidation replaces all of its entries at once.
        /// </summary>
        protected CacheMethodOutput<ConcurrentDictionary<MethodInfo, List<uint>>> _cacheMethodRoles = new CacheMethodOutput<ConcurrentDictionary<MethodInfo, List<uint>>>()
        {
            Dependencies = new List<iEntityField>() {
                AuthorizationFields.DateModified,
                AuthorizationRelationFields.DateModified,
            }
        };

        public override ICmsAuthorizationBag Current => _cache.GetObject(CreateRelationModel);

        public virtual void ForceUpdate()
        {
            _cache.ForceUpdate();
            _cacheMethodRoles.ForceUpdate();
        }
        public override AuthorizationEntity FindOrCreate(EntityHelper entityHelper, uint? fkDomain, string authorization)
        {
            AuthorizationEntity entity = base.FindOrCreate(entityHelper, fkDomain, authorization);
            ForceUpdate();
            return entity;
        }

        /// <summary>
        /// The first role list stored for a method stays in the dictionary until the cache is
        /// invalidated, and later calls return that stored list.
        /// </summary>
        public override List<uint> GetRolesForAction(CmsRequestContext requestContext, Type controllerType, MethodInfo actionMethod) => _cacheMethodRoles.GetObject(() => new ConcurrentDictionary<MethodInfo, List<uint>>()).GetOrAdd(actionMethod, base.GetRolesForAction(requestContext, controllerType, actionMethod));
    }
}
