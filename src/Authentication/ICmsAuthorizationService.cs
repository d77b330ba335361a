using System.Reflection;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Authentication
{
    /// <summary>
    /// A service for both frontend and backend decisions on
    /// user authorizations/privileges. This extentions is also used
    /// to save new domains and authorizations with an authorization builder.
    /// </summary>
    public interface ICmsAuthorizationService
    {
        /// <summary>
        /// The authorization bag for the current request context.
        /// </summary>
        ICmsAuthorizationBag Current { get; }

        CmsAuthorizationModel Save(CmsRequestContext requestContext, CmsAuthorizationModel model);

        /// <summary>
        /// Groups of the account in the current request.
        /// </summary>
        List<CmsAuthorizationModel> AccountAuthorizationGroups(CmsRequestContext requestContext);

        /// <summary>
        /// Find current (known) authorizations of from current storage or
        /// create a new only in memory object for the requested domain and policy.
        /// </summary>
        /// <param name="fkDomain"></param>
        /// <param name="authorization"></param>
        /// <returns></returns>
        AuthorizationEntity FindOrCreate(uint? fkDomain, string authorization);

        /// <summary>
        /// With a null fkDomain the authorization is not bound to one domain. A created entity
        /// lives only in memory until it is saved.
        /// </summary>
        AuthorizationEntity FindOrCreate(EntityHelper? entityHelper, uint? fkDomain, string authorization);

        /// <summary>
        /// Resolves the role ids required by a controller action, based on the controller type and
        /// the action method.
        /// </summary>
        List<uint> GetRolesForAction(CmsRequestContext requestContext, Type controllerType, MethodInfo actionMethod);
    }
}
