/*
 * Binds an avatar update request that must carry a temporary uploaded file.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaraNo.Cms.Account
{
    public class AccountAvatarUpdateViewModel
    {
        [Required]
        public TemporaryUploadedFileModel File { get; set; }
    }
}
