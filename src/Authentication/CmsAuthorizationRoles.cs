/*
 * Lists the built-in authorization roles, each with a display name for use in UI lists.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaraNo.Cms.Authentication
{
    /// <summary>
    /// Every member has an explicit value, so reordering members in source keeps the stored
    /// numbers. No member is 0, so default(CmsAuthorizationRoles) names no role.
    /// </summary>
    public enum CmsAuthorizationRoles
    {
        [Display(Name = "Full domain admin")]
        Admin = 1,
        [Display(Name = "Edit domains")]
        DomainEditor = 2,
        [Display(Name = "Full structure editor")]
        StructureEditor = 3,
        [Display(Name = "Structure content editor")]
        StructureContentEditor = 4,
        [Display(Name = "List editor")]
        ListEditor = 5,
        [Display(Name = "File storage admin")]
        FileStorageAdmin = 6,
        /// <summary>
        /// Sits out of numeric order with value 12; changing the number would change which stored
        /// role it maps to.
        /// </summary>
        [Display(Name = "File storage access")]
        FileStorageAccess = 12,
        [Display(Name = "Cms access")]
        CmsAccess = 7,
        [Display(Name = "Monitoring")]
        Monitoring = 8,
        [Display(Name = "Campagne admin")]
        CampagneAdmin = 9,
        [Display(Name = "Mailing admin")]
        MailingAdmin = 10,
        [Display(Name = "Account admin")]
        AccountAdmin = 11,
        [Display(Name = "Impersonation account")]
        Impersonate = 13,
        [Display(Name = "Access to system logs")]
        CmsLogging = 14,
        [Display(Name = "Media browser")]
        MediaBrowser = 15,
        [Display(Name = "OAuth admin")]
        OauthAdmin = 16,
    }
}
