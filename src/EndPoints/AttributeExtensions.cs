/*
 * Reads AuthorizationRequiredAttribute from controller classes and action methods. It turns one
 * attribute into the authorization IDs it demands, resolving role-based attributes through the
 * domain role cache.
 */
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Entities;

using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuaraNo.Cms.EndPoints
{
    public static class AttributeExtensions
    {
        public static IEnumerable<AuthorizationRequiredAttribute> GetControllerAuthorizationRequired(this ControllerActionDescriptor actionDescriptor)
        {
            // Passing true includes attributes declared on base controller classes.
            return actionDescriptor.ControllerTypeInfo.GetCustomAttributes<AuthorizationRequiredAttribute>(true);
        }

        public static IEnumerable<AuthorizationRequiredAttribute> GetActionRequiredAuthorizations(this ControllerActionDescriptor actionDescriptor)
        {
            return actionDescriptor.MethodInfo.GetCustomAttributes<AuthorizationRequiredAttribute>();
        }

        /// <summary>
        /// The checks run in a fixed order: single Role, then Roles list, then a direct Id. For an
        /// attribute with both Role and Id, only the role's IDs come back. The result is null when
        /// none of the three is set.
        /// </summary>
        public static List<uint> GetRequiredAuthorizations(this AuthorizationRequiredAttribute attribute, IServiceProvider services, IDomainEntity domain)
        {
            if (attribute.Role.HasValue)
            {
                return services.GetService<EntityCollectionCache<DomainAuthorizationRolesEntity>>().GetRoleAuthorizationIds(domain, attribute.Role.Value);
            }
            else if (!attribute.Roles.IsEmpty())
            {
                return services.GetService<EntityCollectionCache<DomainAuthorizationRolesEntity>>().GetRoleAuthorizationIds(domain, attribute.Roles);
            }
            else if (attribute.Id.HasValue)
            {
                return new List<uint>() { attribute.Id.Value };
            }

            return null;
        }

        public static bool HasAttribute<T>(this MethodInfo methodInfo) where T : Attribute
        {
            // GetCustomAttribute throws AmbiguousMatchException if the method carries more than
            // one T.
            return methodInfo.GetCustomAttribute<T>() != null;
        }
    }
}
