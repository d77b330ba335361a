/*
 * Abstract authorization service that passes saving, group lookups and relation loading to an
 * ICmsAuthorizationContextService. Current builds a new relation bag through
 * FetchAuthorizationsWithRelations on every read. FindOrCreate looks up an authorization by label
 * and inserts it when it is missing. GetRolesForAction reads AuthorizationRequiredAttribute from
 * an action or its controller, resolves it to authorization ids through the bag, and widens the
 * result to include all their ancestors.
 */
using System.Reflection;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Authentication
{
    public abstract class CmsAuthorizationService : ICmsAuthorizationService
    {
        public readonly ICmsAuthorizationContextService AuthorizationContextService;

        public CmsAuthorizationService(ICmsAuthorizationContextService authorizationContextService)
        {
            AuthorizationContextService = authorizationContextService;
        }
        /// <summary>
        /// Nothing is cached here, so each read calls CreateRelationModel again.
        /// </summary>
        public virtual ICmsAuthorizationBag Current =>
             CreateRelationModel();

        public virtual CmsAuthorizationModel Save(CmsRequestContext requestContext, CmsAuthorizationModel model)
            => AuthorizationContextService.Save(requestContext, model);
        public List<CmsAuthorizationModel> AccountAuthorizationGroups(CmsRequestContext requestContext)
            => AccountAuthorizationGroups(requestContext.Account);
        public List<CmsAuthorizationModel> AccountAuthorizationGroups(Common.iAccountModel account)
            => AuthorizationContextService.AccountAuthorizationGroups(account);
        public virtual ICmsAuthorizationBag CreateRelationModel()
            => AuthorizationContextService.FetchAuthorizationsWithRelations();

        public virtual AuthorizationEntity FindOrCreate(uint? fkDomain, string authorization)
        {
            using (var helper = EntityHelper.Create())
                return FindOrCreate(helper, fkDomain, authorization);
        }
        public virtual AuthorizationEntity FindOrCreate(EntityHelper entityHelper, uint? fkDomain, string authorization)
        {
            // The lookup matches on label only, so an existing row with this label is returned
            // even when its FkDomain differs from the one passed in.
            var entity = entityHelper.FetchEntity<AuthorizationEntity>(AuthorizationFields.Label == authorization);

            if (entity == null)
            {
                entity = new AuthorizationEntity();
                entity.FkDomain = fkDomain;
                entity.Label = authorization;
                // A new authorization reuses the label as its description.
                entity.Description = authorization;
                entity.DateCreated = DateTime.Now;
                entity.DateModified = DateTime.Now;
            }
            // Saving is skipped when the entity reports no changes.
            if (entity.IsDirty)
                entity.Save(entityHelper);

            return entity;
        }

        public virtual List<uint> GetRolesForAction(CmsRequestContext requestContext, Type controllerType, MethodInfo actionMethod)
        {
            // The action's attribute takes precedence over the controller's. If neither has one,
            // attribute is null and the next line throws, so the method is only meant for actions
            // covered by the attribute.
            var attribute = actionMethod.GetCustomAttribute<AuthorizationRequiredAttribute>()
                ?? controllerType.GetTypeInfo().GetCustomAttribute<AuthorizationRequiredAttribute>();

            var exactMatch = attribute.ExactMatch;
            var currentAuthentication = Current;

            HashSet<uint> authorizations = new HashSet<uint>();

            // With AllowEveryone the id set stays empty, and the method returns an empty list.
            if (!attribute.AllowEveryone)
            {
                // Only the first of Id, Role, Roles, Label or Labels that is set is used, in that
                // order.
                if (attribute.Id != null)
                {
                    uint id = attribute.Id.GetValueOrDefault();
                    authorizations.Add(id);
                }
                else if (attribute.Role != null)
                {
                    CmsAuthorizationRoles role = attribute.Role.GetValueOrDefault();
                    // Find(role) returns null when no model has the role, so the ?. yields null.
                    // Every matched model is assumed to have an Id.
                    authorizations.AddNotNull(currentAuthentication.Find(role)?.Select(a => a.Id!.Value));
                }
                else if (attribute.Roles != null)
                {
                    foreach (CmsAuthorizationRoles role in attribute.Roles)
                    {
                        authorizations.AddNotNull(currentAuthentication.Find(role)?.Select(a => a.Id!.Value));
                    }
                }
                else if (attribute.Label != null)
                {
                    authorizations.AddNotNull(currentAuthentication.Find(attribute.Label)?.Id);
                }
                else if (attribute.Labels != null)
                {
                    foreach (string label in attribute.Labels)
                    {
                        authorizations.AddNotNull(currentAuthentication.Find(label)?.Id);
                    }
                }
            }
            // Widens each required id to include all its ancestors, using a fresh bag separate
            // from currentAuthentication. For example, required id 4 with parent 1 gives [4,1].
            return Current.GetParentIdList(authorizations);
        }
    }
}
