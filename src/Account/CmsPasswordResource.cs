/*
 * Models for password changes. Both fields go through the same required and password-requirement
 * checks, and the display names are resource labels rather than literal text.
 */
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Models;

namespace QuaraNo.Cms.Account
{
    public class UpdatePasswordModel
    {
        [Required]
        [PasswordRequirements]
        [DataType(DataType.Password)]
        [Display(Name = "Label_new_password")]
        public string Password { get; set; }

        [Required()]
        [PasswordRequirements()]
        [DataType(DataType.Password)]
        [Display(Name = "Label_new_password_verification")]
        public string PasswordVerification { get; set; }
        /// <summary>
        /// Optional URL to return to after the update; it has no validation attributes.
        /// </summary>
        public string UrlCallback { get; set; }
    }

    /// <summary>
    /// Adds the target account key, so the update can name an account other than the current one.
    /// </summary>
    public class AccountPasswordModel : UpdatePasswordModel
    {
        [Required]
        public uint? FkAccount { get; set; }
    }

}
