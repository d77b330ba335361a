/*
 * Derives from CmsAuthorizationModel without adding any members.
 */
namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationViewModel : CmsAuthorizationModel
    {

    }
}
