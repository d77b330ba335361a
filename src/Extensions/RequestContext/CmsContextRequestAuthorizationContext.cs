/*
 * Answers authorization questions for the account and domain of the request context currently on
 * top of RequestContextStack. Authorizations builds the expanded set of authorization models from
 * the account's domain entry through the authorization service's current bag. It caches that set
 * together with the context, account id and domain id it was built for, and Invalidated compares
 * these on every call, so a change of context, account or domain rebuilds the set. The role and id
 * checks read the cached set, while the ExactMatch variants read only the authorizations directly
 * assigned to the account's domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Extensions.RequestContext
{
    public class CmsContextRequestAuthorizationContext : CmsRequestAuthorizationContext
    {
        public readonly CmsRequestContextStack RequestContextStack;
        public readonly ICmsAuthorizationService CmsAuthorizationService;
        /// <summary>
        /// These three fields key the cache: the context, account id and domain id the cached list
        /// was built for.
        /// </summary>
        protected CmsRequestContext? _cmsRequestContext;
        protected uint? _fkAccount;
        protected uint? _fkDomain;
        protected List<CmsAuthorizationModel>? _authorizationCache;

        public CmsContextRequestAuthorizationContext(CmsRequestContextStack requestContextStack, ICmsAuthorizationService cmsAuthorizationService)
        {
            RequestContextStack = requestContextStack;
            CmsAuthorizationService = cmsAuthorizationService;
        }

        /// <summary>
        /// Clearing the list alone forces a rebuild, because Invalidated treats a null cache as
        /// stale.
        /// </summary>
        public virtual void Reset()
        {
            _authorizationCache = null;
        }

        protected virtual bool Invalidated
        {
            get
            {
                var requestContext = RequestContextStack.Current;
                return  requestContext != _cmsRequestContext || _authorizationCache == null || _fkAccount == null ||
                                requestContext?.Account?.Id != _fkAccount || _fkDomain == null ||
                                requestContext?.Domain?.Id != _fkDomain;
            }
        }

        public virtual CmsAccountDomain? CurrentDomain()
        {
            // Expects a current request context with a domain. Returns the account's entry for
            // that domain, or null when the account, its domains or a matching entry is absent.
            var requestContext = RequestContextStack.Current;
            var domain = requestContext.Domain;
            return requestContext.Account?.Domains?.FirstOrDefault(d => d.FkDomain == domain.Id);
        }

        public virtual CmsAccountDomain? CurrentDomain(CmsRequestContext requestContext, IDomainEntity domain)
        {
            return requestContext.Account?.Domains?.FirstOrDefault(d => d.FkDomain == domain.Id);
        }

        public virtual List<CmsAuthorizationModel>? Authorizations()
        {
            if (Invalidated)
            {
                var requestContext = RequestContextStack.Current;
                // Early returns leave the previous cache fields untouched, so the state is checked
                // again on the next call.
                if (requestContext?.Account?.Id == null)
                    return null;

                // Load all if only accountModel without authorizations
                if (requestContext.Account is ILazyLoadingAuthorization && requestContext.Account.Domains == null)
                {
                    // The loaded details replace the account on the request context itself, so
                    // later code sees the account with its domains.
                    requestContext.Account = requestContext.GetService<CmsAccountHelper>().GetDetails(requestContext, requestContext.Account.Id);
                }

                var domain = requestContext.Domain;
                // Find current domain
                var accountDomain = CurrentDomain(requestContext, domain);
                if (accountDomain == null || accountDomain.Authorizations.IsEmpty())
                    return null;

                var cmsAuthorizationBag = CmsAuthorizationService.Current;
                var dict = new Dictionary<uint, CmsAuthorizationModel>();
                // The dictionary is keyed by authorization id, so an authorization reached by
                // several paths appears only once in the result.
                cmsAuthorizationBag.GetRecursiveWithChildrenForDomain(dict, accountDomain, accountDomain.Authorizations);

                // The cache fields are set only after a successful build.
                _cmsRequestContext = requestContext;
                _fkDomain = domain.Id;
                _fkAccount = requestContext.Account.Id;
                _authorizationCache = dict.Values.ToList();
            }

            return _authorizationCache;
        }

        public virtual List<CmsAuthorizationRoles>? GetRoles()
        {
            var authorizations = Authorizations();
            if (authorizations.IsEmpty())
                return null;
            // Flattens the roles of every cached authorization, so a role held through several
            // authorizations appears more than once.
            return authorizations.Where(v => v.Roles.IsEmpty() == false).SelectMany(v => v.Roles).Cast<CmsAuthorizationRoles>().ToList();
        }

        public bool IsAuthorized(List<CmsAuthorizationRoles> roles)
        {
            // Here Admin satisfies any requested list. The single-role and array overloads below
            // have no Admin shortcut and need the exact role.
            if (roles.IsEmpty())
                throw new Exception("No roles provided");

            var cmsAuthorizationRoles = GetRoles();
            if (cmsAuthorizationRoles == null)
                return false;
            return cmsAuthorizationRoles.Any(a => a == CmsAuthorizationRoles.Admin || roles.Contains(a));
        }

        public bool IsAuthorized(CmsAuthorizationRoles role)
        {
            var cmsAuthorizationRoles = GetRoles();
            if (cmsAuthorizationRoles == null)
                return false;
            return cmsAuthorizationRoles.Any(a => a == role);
        }

        public bool IsAuthorized(CmsAuthorizationRoles[] role)
        {
            var cmsAuthorizationRoles = GetRoles();
            if (cmsAuthorizationRoles == null)
                return false;
            return cmsAuthorizationRoles.Any(a => role.Contains(a));
        }

        /// <summary>
        /// Ignores the expanded set and checks only roles on authorizations directly assigned to
        /// the current account domain, with no Admin shortcut.
        /// </summary>
        public bool IsAuthorizedExactMatch(CmsAuthorizationRoles role)
        {
            // Only find specific authorization
            var roles = CurrentDomain()?.Authorizations.Where(a => a.Roles.IsEmpty() == false).SelectMany(a => a.Roles).Distinct();
            if (roles.IsEmpty())
                return false;
            return roles.Contains(role);
        }

        public virtual bool IsAuthorized(uint fkAuthorization)
        {
            var authorizations = Authorizations();
            if (authorizations == null)
                return false;
            return authorizations.Any(a => a.Id == fkAuthorization);
        }

        public virtual bool IsAuthorized(CmsAuthorizationModel authorization)
        {
            // Id must have a value; a null Id throws InvalidOperationException.
            return IsAuthorized(authorization.Id!.Value);
        }

        /// <summary>
        /// Works like IsAuthorized(uint) but checks only directly assigned authorizations, without
        /// the children added by the authorization bag.
        /// </summary>
        public virtual bool IsAuthorizedExactMatch(uint fkAuthorization)
        {
            // Only find specific authorization
            var accountDomain = CurrentDomain();
            if (accountDomain == null)
                return false;
            var authorizations = accountDomain.Authorizations;
            return authorizations.Any(a => a.Id == fkAuthorization);
        }
    }
}
