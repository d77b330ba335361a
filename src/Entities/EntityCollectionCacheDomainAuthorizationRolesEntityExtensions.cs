/*
 * Looks up authorization ids for CMS roles from a cached collection of domain, role and
 * authorization rows. The single-role overload does the filtering. The list and array overloads
 * call it once per role and join the results.
 */
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public static class EntityCollectionCacheDomainAuthorizationRolesEntityExtensions
	{
		public static List<uint> GetRoleAuthorizationIds(this EntityCollectionCache<DomainAuthorizationRolesEntity> cacheContainer, IDomainEntity domain, CmsAuthorizationRoles role)
		{
			var col = cacheContainer.Collection;

			var ids = col.Where(a => a.FkDomain == domain.Id && a.FkRole == (uint)role).Select(a => a.FkAuthorization).ToList();
			// if no specifict roles found, search for standard assigned roles
			if (ids.IsEmpty())
			{
				// The fallback matches role value 1 with no domain filter, so rows from every
				// domain in the cache qualify.
				ids = col.Where(a => a.FkRole == 1).Select(a => a.FkAuthorization).ToList();
			}
			return ids;
		}

		public static List<uint> GetRoleAuthorizationIds(this EntityCollectionCache<DomainAuthorizationRolesEntity> cacheContainer, IDomainEntity domain, List<CmsAuthorizationRoles> roles)
		{
			var ids = new List<uint>();
			// Each role's ids are appended in role order, and an empty roles input gives an empty
			// list.
			foreach(var role in roles)
			{
				ids.AddNotNull(cacheContainer.GetRoleAuthorizationIds(domain, role));
			}
			return ids;
		}
		
		public static List<uint> GetRoleAuthorizationIds(this EntityCollectionCache<DomainAuthorizationRolesEntity> cacheContainer, IDomainEntity domain, CmsAuthorizationRoles[] roles)
		{
			var ids = new List<uint>();
			foreach (var role in roles)
			{
				ids.AddNotNull(cacheContainer.GetRoleAuthorizationIds(domain, role));
			}
			return ids;
		}
	}
}
