/*
 * In-memory set of authorization models linked to each other through Parents and Children. It
 * supports lookup by label or description, id, uid or role. IsAuthorized looks up the account's
 * entry for the request's domain and checks the required authorization either exactly or by
 * walking up from each held authorization through its parents. GetRecursiveWithChildrenForDomain
 * gathers held authorizations and all their same-domain descendants into a dictionary. The
 * obsolete helpers collect ancestor or descendant ids, using the growing list to skip repeats and
 * cycles.
 */
namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationRelationModel : ICmsAuthorizationBag
    {
        public virtual List<CmsAuthorizationModel> List { get; set; }
        /// <summary>
        /// Reads List without a null check, so List must be assigned before Count or any Find
        /// overload other than Find(role) is used.
        /// </summary>
        public virtual int Count => List.Count;

        /// <summary>
        /// Walks List in order and returns the first model whose Label or Description equals the
        /// argument, ignoring case. For example, "admin" matches a model labelled "Admin" or one
        /// described as "ADMIN", whichever comes first. Returns null when nothing matches.
        /// </summary>
        public virtual CmsAuthorizationModel Find(string Label)
        {
            foreach (var label in List)
            {
                if (string.Equals(Label, label.Label, StringComparison.OrdinalIgnoreCase))
                    return label;

                if (string.Equals(Label, label.Description, StringComparison.OrdinalIgnoreCase))
                    return label;
            }
            return null;
        }
        public virtual CmsAuthorizationModel Find(uint id)
        {
            return List.FirstOrDefault(model => model.Id == id);
        }
        public virtual CmsAuthorizationModel Find(Guid uid)
        {
            return List.FirstOrDefault(model => model.Uid == uid);
        }

        public virtual List<CmsAuthorizationModel> Find(CmsAuthorizationRoles role)
        {
            // Roles are stored as ints, and a model with null Roles never matches. An empty result
            // is turned into null, so callers test for null rather than for an empty list.
            var found = List?.Where(m => m.Roles?.Contains((int)role) == true).ToList();
            return found.IsEmpty() ? null : found;
        }
        /// <summary>
        /// Returns the model's own id followed by the ids of all its ancestors. A null model gives
        /// an empty list.
        /// </summary>
        [Obsolete]
        public List<uint> GetParentIdList(CmsAuthorizationModel model)
        {
            var list = new List<uint>();
            GetRecursiveParents(list, model);
            return list;
        }

        [Obsolete]
        public virtual List<uint> GetParentIdList(uint authorization)
            => GetParentIdList(Find(authorization));

        [Obsolete]
        public virtual List<uint> GetParentIdList(Guid authorization)
            => GetParentIdList(Find(authorization));

        [Obsolete]
        public virtual List<uint> GetParentIdList(string authorization)
        {
            var model = Find(authorization);
            // An unknown label yields null. An unknown id passed to the uint overload yields an
            // empty list instead, because a null model adds nothing.
            if (model?.Id == null) return null;
            return GetParentIdList(model.Id.Value);
        }

        [Obsolete]
        public virtual List<uint> GetParentIdList(IEnumerable<uint> authorization)
        {
            // Concatenates each id's ancestor list and removes duplicates in first-seen order. For
            // example, if ids 5 and 7 both have parent 2, the lists [5,2] and [7,2] become
            // [5,2,7].
            return authorization.SelectMany(f => GetParentIdList(f)).Distinct().ToList();
        }

        /// <summary>
        /// A null account is never authorized. A required id that is null or 0 always authorizes,
        /// before any domain check runs.
        /// </summary>
        public virtual bool IsAuthorized(CmsRequestContext requestContext, Common.iAccountModel account, uint? requiredAuthorizationId, bool exactMatch)
        {
            if (account == null)
                return false;

            // we expect the required authorization to be set
            // when the account does not have any of the available authorization those are the remote chance we get true here
            // but this should not be common at all
            if (requiredAuthorizationId == null || requiredAuthorizationId == 0)
                return true;

            // Only the account's entry for the current request domain counts, and an account
            // without one is refused.
            var domain = account?.Domains?.FirstOrDefault(d => d.FkDomain == requestContext.Domain.Id);
            if (domain == null) return false;

            var authorizations = domain.Authorizations.Where(a => a.Id != null).Select(a => a.Id!.Value).ToList();

            // The required authorization must exist in List and belong to the same domain as the
            // account's entry. Otherwise access is refused even if the account holds that id.
            var requiredAuthorization = List?.FirstOrDefault(a => a.Id == requiredAuthorizationId && a.FkDomain == domain.FkDomain);

            if (authorizations.IsEmpty())
                return false;

            if (requiredAuthorization == null)
                return false;

            // With exactMatch, the account must hold exactly the required id, and parents are not
            // consulted.
            if (exactMatch)
                return authorizations.Any(a => a == requiredAuthorizationId);
            else
            {
                // Otherwise every held authorization is followed up through its parents. For
                // example, an account holding 9, whose parent is 4, passes a check for 4. The
                // shared validated list stops any node from being walked twice across all held
                // authorizations.
                var validated = new List<uint>();
                foreach (var authorizationId in authorizations)
                {
                    var model = List.FirstOrDefault(a => a.Id == authorizationId);
                    var matched = MatchRecursiveParents(validated, domain, model, requiredAuthorizationId.Value);
                    if (matched != null)
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the starting authorization rather than the matched ancestor whenever the match
        /// lies somewhere in its parent chain. Callers only test for null.
        /// </summary>
        protected CmsAuthorizationModel MatchRecursiveParents(List<uint> validated, Account.CmsAccountDomain domain, CmsAuthorizationModel authorization, uint match)
        {
            if (authorization == null) return null;
            // The id must match and the domain must equal the account's domain entry. Nodes along
            // the chain are not domain-checked.
            if (authorization.Id == match && authorization.FkDomain == domain.FkDomain)
                return authorization;

            if (authorization.Parents.IsEmpty()) return null;
            // Visited nodes are skipped only after the direct-match test above, so a node reached
            // a second time can still match itself. A model that has parents is assumed to have a
            // non-null Id.
            if (validated.Contains(authorization.Id!.Value)) return null;
            validated.Add(authorization.Id!.Value);

            foreach (var parent in authorization.Parents)
            {
                var matched = MatchRecursiveParents(validated, domain, parent, match);
                if (matched != null)
                    return authorization;
            }

            return null;
        }

        /// <summary>
        /// Recursively gets all authorizations relative to the list on the account authorization list.
        /// </summary>
        public virtual void GetRecursiveWithChildrenForDomain(Dictionary<uint, CmsAuthorizationModel> authorizationList, Account.CmsAccountDomain domain, List<Account.CmsAccountDomainAuthentication> authorizations)
        {
            // Ids that are already collected or not present in List are ignored. Each remaining
            // id's model is collected together with its descendants.
            if (authorizations.IsEmpty()) return;
            foreach (var authorization in authorizations)
            {
                if (authorization?.Id != null)
                {
                    if (!authorizationList.ContainsKey(authorization.Id.Value))
                    {
                        var model = List.FirstOrDefault(l => l.Id == authorization.Id);

                        if (model != null)
                        {
                            GetRecursiveWithChildrenForDomain(authorizationList, domain, model);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the model and recurses into Children, which is expected to be non-null. Nulls and
        /// ids already in the dictionary are skipped, which also stops cycles. A model from another
        /// domain is skipped together with its whole subtree unless the subtree is reached another
        /// way.
        /// </summary>
        public virtual void GetRecursiveWithChildrenForDomain(Dictionary<uint, CmsAuthorizationModel> authorizationList, Account.CmsAccountDomain domain, CmsAuthorizationModel authorization)
        {
            if (authorization == null || authorization.Id == null) return;
            if (authorizationList.ContainsKey(authorization.Id.Value))
                return;
            if (authorization.FkDomain != domain.FkDomain)
                return;

            authorizationList.Add(authorization.Id.Value, authorization);
            foreach (var child in authorization.Children)
            {
                GetRecursiveWithChildrenForDomain(authorizationList, domain, child);
            }
        }
        [Obsolete("Dont use RecursiveAuthorizationsList anymore", true)]
        public virtual List<uint> RecursiveAuthorizationsList(List<uint> authentication)
        {
            // Unknown ids are skipped silently here, whereas the single-id overload throws
            // InvalidAuthenticationException.
            List<uint> result = new List<uint>();

            foreach (uint authorization in authentication)
            {
                var model = this.Find(authorization);
                if (model != null)
                {
                    RecursiveChildren(result, model);
                }
            }
            return result;
        }

        [Obsolete("Dont use RecursiveAuthorizationsList anymore", true)]
        public virtual List<uint> RecursiveAuthorizationsList(uint authentication)
        {
            var model = this.Find(authentication);

            if (model == null)
                throw new InvalidAuthenticationException();

            List<uint> result = new List<uint>();
            RecursiveChildren(result, model);
            return result;
        }
        [Obsolete]
        protected virtual void GetRecursiveParents(List<uint> parentList, CmsAuthorizationModel model)
        {
            if (model?.Id == null || parentList.Contains(model.Id.Value))
                return;

            parentList.Add(model.Id.Value);
            if (model.Parents.IsEmpty()) return;
            foreach (var subEntity in model.Parents)
            {
                GetRecursiveParents(parentList, subEntity);
            }
        }
        [Obsolete]
        protected virtual void RecursiveChildren(List<uint> list, CmsAuthorizationModel model)
        {
            if (model?.Id == null || list.Contains(model.Id.Value))
                return;

            list.Add(model.Id.Value);
            if (model.Children.IsEmpty()) return;

            foreach (var subEntity in model.Children)
            {
                RecursiveChildren(list, subEntity);
            }
        }
    }
}
