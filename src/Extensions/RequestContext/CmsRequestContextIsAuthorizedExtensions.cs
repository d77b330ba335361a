/*
 * Extension methods that answer authorization questions for the current request. Each one gets a
 * CmsRequestAuthorizationContext through the request context's Storage and delegates to it. Checks
 * can name roles, authorization ids, models, entities or labels. An exactMatch flag chooses
 * between the context's IsAuthorized and IsAuthorizedExactMatch. The label overloads first map a
 * case-insensitive label to an authorization in the user's list, and the list overloads succeed if
 * any single item is authorized.
 */
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Extensions.RequestContext
{
    public static class CmsRequestContextIsAuthorizedExtensions
	{
        /// <summary>
        /// True as soon as any role id equals an enum value in authorization. For example, roles
        /// [1, 3] against [Admin] is true only if (int)Admin is 1 or 3. A null on either side gives
        /// false.
        /// </summary>
        public static bool Contains(this List<int> roles, List<CmsAuthorizationRoles> authorization)
        {
            if (roles == null || authorization == null)
                return false;

            foreach (int role in roles)
            {
                if (authorization.Any(a => (int)a == role))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the ids of the current user's authorizations, or null when the context or its
        /// list is missing. Every authorization is expected to carry an Id, since Value is read
        /// directly.
        /// </summary>
        public static List<uint> AuthorizationList(this CmsRequestContext requestContext)
        {
            var authContext = AuthorizationContext(requestContext);
            if (authContext == null)
                return null;
            
            var authz = authContext.Authorizations();
            if (authz == null)
                return null;

            IEnumerable<uint> ids = authz.Select(a => a.Id.Value);
            if (ids == null)
                return null;

            return ids.ToList();
        }
        /// <summary>
        /// Selects the ids of the current user's authorizations whose non-empty role list contains
        /// the given role.
        /// </summary>
        public static IEnumerable<uint> GetRoleAuthorizationIds(this CmsRequestContext requestContext, IDomainEntity domain, CmsAuthorizationRoles role)
        {
            return AuthorizationContext(requestContext).Authorizations().Where(a => a.Roles.IsEmpty() == false && a.Roles.Contains((int)role)).Select(a => a.Id.Value).ToList();
        }
        /// <summary>
        /// Every overload here resolves the context through this one call, by passing Storage a
        /// factory that gets the service from the request.
        /// </summary>
        public static CmsRequestAuthorizationContext AuthorizationContext(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() => requestContext.GetService<CmsRequestAuthorizationContext>());
        }

        /// <summary>
        ///     Check if the current authenticated user is authenticated to act as an administrator
        /// </summary>
        public static bool IsAdmin(this CmsRequestContext requestContext)
        {
            return AuthorizationContext(requestContext).IsAuthorized(CmsAuthorizationRoles.Admin);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, List<CmsAuthorizationRoles> roles)
        {
            return AuthorizationContext(requestContext).IsAuthorized(roles);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, CmsAuthorizationRoles role)
        {
            return AuthorizationContext(requestContext).IsAuthorized(role);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, params CmsAuthorizationRoles[] roles)
        {
            return AuthorizationContext(requestContext).IsAuthorized(roles);
        }
        /// <summary>
        /// Without exactMatch this matches the context's general role check; with it, the context's
        /// exact-match variant is used.
        /// </summary>
        public static bool IsAuthorized(this CmsRequestContext requestContext, CmsAuthorizationRoles role, bool exactMatch)
        {
            if (exactMatch == false)
                return AuthorizationContext(requestContext).IsAuthorized(role);

            return AuthorizationContext(requestContext).IsAuthorizedExactMatch(role);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, CmsAuthorizationModel authorization)
        {
            // A null model, or one without an Id, throws NullReferenceException instead of
            // returning false.
            if (authorization?.Id.HasValue != true)
                throw new NullReferenceException();

            return AuthorizationContext(requestContext).IsAuthorized(authorization);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, AuthorizationEntity entity)
        {
            // A non-existent entity throws; otherwise the check delegates to the uint overload
            // using the entity's id.
            if (entity.Exists() == false)
                throw new Exception("Invalid entity");

            return requestContext.IsAuthorized(entity.Id);
        }
        
        public static bool IsAuthorized(this CmsRequestContext requestContext, string label)
        {
            var authContext = requestContext.AuthorizationContext();
            // True when any of the user's authorizations has this label, compared ignoring case.
            // The context's IsAuthorized check is not involved.
            var authorization = authContext.Authorizations()?.FirstOrDefault(a => string.Equals(a.Label, label, StringComparison.InvariantCultureIgnoreCase));
            return (authorization != null);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, string label, bool exactMatch)
        {
            var authContext = requestContext.AuthorizationContext();
            // Looks up the label among the user's own authorizations, then checks its id. An
            // unknown label returns false before any id check.
            var authorization = authContext.Authorizations()?.FirstOrDefault(a => string.Equals(a.Label, label, StringComparison.InvariantCultureIgnoreCase));
            if (authorization == null)
                return false;

            if (exactMatch == false)
                return authContext.IsAuthorized(authorization.Id.Value);

            return authContext.IsAuthorizedExactMatch(authorization.Id.Value);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, uint requiredAuthentication)
        {
            return AuthorizationContext(requestContext).IsAuthorized(requiredAuthentication);
        }
        public static bool IsAuthorized(this CmsRequestContext requestContext, uint requiredAuthentication, bool exactMatch)
        {
            if (exactMatch == false)
                return AuthorizationContext(requestContext).IsAuthorized(requiredAuthentication);

            return AuthorizationContext(requestContext).IsAuthorizedExactMatch(requiredAuthentication);
        }
        /// <summary>
        /// True when any listed id is authorized. An empty list gives false, and a null list makes
        /// LINQ's Any throw ArgumentNullException.
        /// </summary>
        public static bool IsAuthorized(this CmsRequestContext requestContext, List<uint> requiredAuthentication)
        {
            var authContext = requestContext.AuthorizationContext();
            return requiredAuthentication.Any(a => authContext.IsAuthorized(a));
        }
    }
}
