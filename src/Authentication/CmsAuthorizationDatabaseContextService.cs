/*
 * Reads and writes authorization groups with their role ids and child groups. GetDetails loads
 * groups through left joins and then links the loaded models into a parent/child graph in memory.
 * Save writes one group and syncs its role and child relation rows inside one transaction. It then
 * reloads every group and throws if the child graph contains a cycle, which LoopDetection finds by
 * walking the Children that GetDetails linked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationDatabaseContextService : ICmsAuthorizationContextService
    {
        public virtual CmsAuthorizationRelationModel FetchAuthorizationsWithRelations()
        {
            using (EntityHelper entityHelper = EntityHelper.Create())
            {
                CmsAuthorizationRelationModel authorizations = new()
                {
                    List = GetDetails(entityHelper).ToList(),
                };
                return authorizations;
            }
        }

        public virtual IEnumerable<CmsAuthorizationModel> GetDetails(EntityHelper entityHelper) => GetDetails(entityHelper, null, null);
        public virtual List<CmsAuthorizationModel> GetDetails(EntityHelper entityHelper, uint? fkDomain, uint? fkAuthorization)
        {
            EntityProjector<CmsAuthorizationModel> projection = EntityProjector<CmsAuthorizationModel>.CreateFromModel();

            Query query = new Query()
                .SetTable(AuthorizationFields.Table)
                .AddJoin(AuthorizationFields.Relation.AuthorizationRelation, JoinType.Left)
                .AddJoin(AuthorizationFields.Relation.AuthorizationRoles, JoinType.Left, AuthorizationFields.AuthorizationType == AuthorizationType.Default | AuthorizationFields.AuthorizationType == null)
                .AddGroupingAndFields(projection);

            if (fkDomain != null)
            {
                // The domain filter also keeps global groups: with fkDomain 5, groups of domain 5
                // and groups with no domain are both returned.
                query.AddCondition(AuthorizationFields.FkDomain == fkDomain | AuthorizationFields.FkDomain == null);
            }
            if (fkAuthorization != null)
            {
                query.AddCondition(AuthorizationFields.Id == fkAuthorization);
            }

            List<CmsAuthorizationModel> authorizations = projection.Merge(entityHelper, query);

            // Resolves child ids to loaded models. A child id outside the loaded set, for example
            // one filtered out by domain or by fkAuthorization, is skipped, so only children
            // within this result get linked.
            Dictionary<uint?, CmsAuthorizationModel> authorizationsById = authorizations.ToDictionary(k => k.Id, v => v);
            foreach (CmsAuthorizationModel parent in authorizations.Where(a => !a.FkAuthChildren.IsEmpty()))
            {
                // Distinct keeps a repeated child id from being linked twice.
                foreach (uint childId in parent.FkAuthChildren.Distinct())
                {
                    CmsAuthorizationModel child = authorizationsById.ContainsKey(childId) ? authorizationsById[childId] : null;
                    if (child != null)
                    {
                        (parent.Children ??= new()).Add(child);
                        (child.Parents ??= new()).Add(parent);
                    }
                }
            }

            return authorizations;
        }

        public virtual bool LoopDetection(List<CmsAuthorizationModel> authorizations)
        {
            foreach (var authorization in authorizations)
            {
                if (LoopDetection(authorization))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Starts the path with the group's own id, so a group that lists itself as a child counts
        /// as a loop.
        /// </summary>
        protected virtual bool LoopDetection(CmsAuthorizationModel model) => LoopDetection(model, new() { model.Id.Value });
        protected virtual bool LoopDetection(CmsAuthorizationModel model, List<uint> passed)
        {
            if (model.Children.IsEmpty())
            {
                return false;
            }

            foreach (var child in model.Children)
            {
                // Each child gets its own copy of the path, so sibling branches don't see each
                // other's ids. With A to B, A to C, B to D and C to D, D is visited twice but is
                // never found on its own path, so there is no loop. With A to B and B to A, the
                // path [A,B] already holds A when B's child A is checked, which gives true.
                List<uint> inner = new(passed);

                if (inner.Contains(child.Id.Value))
                {
                    return true;
                }
                inner.Add(child.Id.Value);

                if (LoopDetection(child, inner))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual CmsAuthorizationModel Save(CmsRequestContext requestContext, CmsAuthorizationModel model)
        {
            using (EntityHelper entityHelper = EntityHelper.Create())
            {
                int updateCount = 0;
                // Everything below runs inside this transaction, including the loop check, and a
                // detected loop throws before Commit is reached.
                entityHelper.Transaction();
                // When no row matches model.Id, a new entity stamped with DateCreated is used, so
                // this method both creates and updates.
                AuthorizationEntity entity = entityHelper.FetchEntity<AuthorizationEntity>(AuthorizationFields.Id == model.Id) ?? new AuthorizationEntity()
                {
                    DateCreated = DateTime.Now,
                };

                entity.SetValue(AuthorizationFields.Label, model.Label.Slim());
                entity.SetValue(AuthorizationFields.Description, model.Description);
                entity.FkDomain = model.FkDomain;
                entity.AuthorizationType = model.AuthorizationType ?? AuthorizationType.Default;
                // Saved here only when a field changed, so an unchanged group keeps its
                // DateModified unless its roles or children change below.
                if (entity.IsDirty)
                {
                    entity.DateModified = DateTime.Now;
                    entity.Save(entityHelper);
                }

                // Only Default groups keep roles; for any other type null is passed, and SyncRoles
                // then deletes all of the group's role rows.
                IEnumerable<int> roles = entity.AuthorizationType == AuthorizationType.Default ? model.Roles : null;
                if (SyncRoles(entityHelper, entity, roles))
                {
                    updateCount++;
                }

                if (SyncAuthorizationChildren(entityHelper, entity, model.FkAuthChildren))
                {
                    updateCount++;
                }

                // Role or child changes also bump the group's own DateModified, so a change to
                // relation rows alone still marks the group as modified.
                if (updateCount > 0)
                {
                    entity.DateModified = DateTime.Now;
                    entity.Save(entityHelper);
                }

                // Reloads the whole graph after the writes, so the check sees the new child rows
                // together with every other group's.
                List<CmsAuthorizationModel> full = GetDetails(entityHelper, null, null);
                if (LoopDetection(full))
                {
                    throw new Exception("Authorization relation Loop detected");
                }

                entityHelper.Commit();


                // Reloads only this group with its role and child ids; its Children list is not
                // filled because the child models lie outside this filtered result.
                return GetDetails(entityHelper, null, entity.Id).FirstOrDefault();
            }
        }
        /// <summary>
        /// Makes the group's child relation rows match the given ids. Existing rows are reused,
        /// missing ones are created, and rows for ids no longer listed are deleted, so a null or
        /// empty list deletes every existing child row. Returns true when any row was saved or
        /// deleted.
        /// </summary>
        protected virtual bool SyncAuthorizationChildren(EntityHelper entityHelper, AuthorizationEntity parent, List<uint> authorizations)
        {
            int updateCount = 0;
            List<AuthorizationRelationEntity> oldAuthorizations = entityHelper.FetchCollection<AuthorizationRelationEntity>(AuthorizationRelationFields.FkAuthParent == parent.Id);
            List<AuthorizationRelationEntity> newAuthorizations = new();
            if (!authorizations.IsEmpty())
            {
                foreach (uint fkAuthorization in authorizations.Distinct())
                {
                    AuthorizationRelationEntity relation = oldAuthorizations.FirstOrDefault(e => e.FkAuthChild == fkAuthorization);
                    if (relation == null)
                    {
                        relation = new()
                        {
                            FkAuthParent = parent.Id,
                            FkAuthChild = fkAuthorization,
                            DateCreated = DateTime.Now,
                        };
                    }
                    if (relation.IsDirty)
                    {
                        relation.DateModified = DateTime.Now;
                        relation.Save(entityHelper);
                        updateCount++;
                    }
                    newAuthorizations.Add(relation);
                }

            }

            // Rows whose child id was not requested are absent from newAuthorizations and get
            // deleted; a delete counts only when Delete returns true.
            foreach (var oldChild in oldAuthorizations.Except(newAuthorizations))
            {
                bool chagned = entityHelper.Delete(oldChild);
                if (chagned) updateCount++;
            }

            return updateCount > 0;
        }
        /// <summary>
        /// Uses the same matching as SyncAuthorizationChildren, but for role rows. Each kept or
        /// created row also gets the group's current domain, so moving a group to another domain
        /// rewrites its role rows.
        /// </summary>
        protected virtual bool SyncRoles(EntityHelper entityHelper, AuthorizationEntity authEntity, IEnumerable<int> roles)
        {
            int updateCount = 0;
            // A null or empty role list removes all of the group's role rows in one call and
            // reports whether any were removed.
            if (roles.IsEmpty())
            {
                return entityHelper.DeleteEntities<DomainAuthorizationRolesEntity>(DomainAuthorizationRolesFields.FkAuthorization == authEntity.Id) > 0;
            }

            List<DomainAuthorizationRolesEntity> newAuthorizations = new();
            List<DomainAuthorizationRolesEntity> oldAuthorizations = entityHelper.FetchCollection<DomainAuthorizationRolesEntity>(DomainAuthorizationRolesFields.FkAuthorization == authEntity.Id);

            foreach (var role in roles)
            {
                DomainAuthorizationRolesEntity relation = oldAuthorizations.FirstOrDefault(e => e.FkRole == role);
                if (relation == null)
                {
                    relation = new()
                    {
                        FkAuthorization = authEntity.Id,
                        FkRole = role,
                        DateCreated = DateTime.Now,
                    };
                }
                // Role rows carry the group's site; a site-less group gives role rows without one.
                relation.FkDomain = authEntity.FkDomain;
                if (relation.IsDirty)
                {
                    relation.DateModified = DateTime.Now;
                    relation.Save(entityHelper);
                    updateCount++;
                }
                newAuthorizations.Add(relation);
            }

            // Unlike the child sync, each deletion here counts as an update without checking
            // Delete's result.
            foreach (var oldAuthorization in oldAuthorizations)
            {
                if (!newAuthorizations.Contains(oldAuthorization))
                {
                    entityHelper.Delete(oldAuthorization);
                    updateCount++;
                }
            }

            return updateCount > 0;
        }

        /// <summary>
        /// Returns the groups linked to the given account through account-authorization rows. The
        /// inner joins drop groups without such a link, and Parents and Children are not linked
        /// here.
        /// </summary>
        public virtual List<CmsAuthorizationModel> AccountAuthorizationGroups(iAccountModel account)
        {
            using (EntityHelper entityHelper = EntityHelper.Create())
            {
                EntityProjectorMapping<CmsAuthorizationModel> projection = EntityProjectorMapping<CmsAuthorizationModel>.CreateFromModel();
                return entityHelper.FetchProjection(projection, new Query()
                            .SetTable(AuthorizationFields.Table)
                            .AddJoin(AuthorizationFields.Relation.AccountAuthorization)
                            .AddJoin(AccountAuthorizationFields.Relation.Accounts)
                            .AddCondition(AccountFields.Id == account.Id)
                            .AddField(projection.Fields()));
            }
        }
    }
}
