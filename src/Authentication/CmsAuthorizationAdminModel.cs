/*
 * Carries a single settable IsAdmin flag.
 */
namespace QuaraNo.Cms.Authentication
{
    public class CmsAuthorizationAdminModel
    {
        public bool IsAdmin { get; set; }
    }
}
