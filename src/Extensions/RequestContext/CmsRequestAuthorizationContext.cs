/*
 * Answers authorization questions for the current request: it lists the authorizations, checks
 * roles by single value, array, list, id or model, and can clear its state with Reset.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Authentication;

namespace QuaraNo.Cms.Extensions.RequestContext;

public interface CmsRequestAuthorizationContext
{
	List<CmsAuthorizationModel> Authorizations();
	void Reset();
	bool IsAuthorized(CmsAuthorizationRoles role);
	bool IsAuthorized(CmsAuthorizationRoles[] roles);
	bool IsAuthorized(List<CmsAuthorizationRoles> roles);
    /// <summary>
    /// The ExactMatch variants take a single role or an authorization id rather than a set.
    /// </summary>
    bool IsAuthorizedExactMatch(CmsAuthorizationRoles role);
    bool IsAuthorized(uint fkAuthorization);
	bool IsAuthorized(CmsAuthorizationModel authorization);
	bool IsAuthorizedExactMatch(uint fkAuthorization);
	List<CmsAuthorizationRoles> GetRoles();
}
