/*
 * Declares how to load all authorizations with their relations, save one authorization model, and
 * list the authorization groups linked to an account.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Authentication
{
    public interface ICmsAuthorizationContextService
    {
        CmsAuthorizationRelationModel FetchAuthorizationsWithRelations();

        CmsAuthorizationModel Save(CmsRequestContext requestContext, CmsAuthorizationModel model);

        List<CmsAuthorizationModel> AccountAuthorizationGroups(iAccountModel account);
    }
}
