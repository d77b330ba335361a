using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms;

/// <summary>
/// The sre value is encrypted; decrypting it yields the key that finds the session activity to
/// restore.
/// </summary>
public class LoginExpiredModel : LoginModel
{
    [Required]
    public string sre { get; set; }

    public SessionExpiredRestoreKeyModel GetKeyModel(CmsRequestContext requestContext)
    {
        return requestContext.EncryptedKey().DecryptObject<SessionExpiredRestoreKeyModel>(sre);
    }

    public SessionExpiredRestoreActivity Restore(CmsRequestContext requestContext)
    {
        return SessionExpiredRestoreActivity.Fetch(this.GetKeyModel(requestContext));
    }
}
