/*
 * Declares lookups over a set of authorization models. It finds one model by id, Guid or
 * description, or all models linked to a built-in role, and walks parent and child relations
 * between authorizations by id.
 */
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Authentication
{
    /// <summary>
    /// Provides authorizations for the current request context.
    /// Basically lists of string with ID values where numbers
    /// are represented as string instead of number.
    /// </summary>
    public interface ICmsAuthorizationBag
    {
        List<CmsAuthorizationModel> List { get; }

        int Count { get; }

        [Obsolete("Possible invalid result")]
        bool IsAuthorized(CmsRequestContext requestContext, iAccountModel account, uint? requiredAuthorizationId, bool exactMatch);

        List<uint> RecursiveAuthorizationsList(List<uint> authentication);

        List<uint> RecursiveAuthorizationsList(uint authentication);

        [Obsolete]
        List<uint> GetParentIdList(CmsAuthorizationModel model);

        /// <summary>
        /// The GetParentIdList overloads accept the same authorization as a numeric id, a Guid, a
        /// string or a set of ids, and each returns the parent ids as uint values.
        /// </summary>
        List<uint> GetParentIdList(uint authorization);

        List<uint> GetParentIdList(Guid authorization);

        List<uint> GetParentIdList(string authorization);

        List<uint> GetParentIdList(IEnumerable<uint> authorization);

        CmsAuthorizationModel Find(uint id);

        CmsAuthorizationModel Find(Guid uid);

        CmsAuthorizationModel Find(string description);

        List<CmsAuthorizationModel> Find(CmsAuthorizationRoles role);

        /// <summary>
        /// Returns nothing, so its results are gathered into the dictionary the caller passes in,
        /// keyed by uint.
        /// </summary>
        void GetRecursiveWithChildrenForDomain(Dictionary<uint, CmsAuthorizationModel> authorizationList, CmsAccountDomain domain, List<CmsAccountDomainAuthentication> authorizations);

        void GetRecursiveWithChildrenForDomain(Dictionary<uint, CmsAuthorizationModel> authorizationList, CmsAccountDomain domain, CmsAuthorizationModel authorization);
    }
}
