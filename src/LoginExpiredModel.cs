using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms;

/// <summary>
/// The sre value is encrypted; decrypting it yields the key that finds the session activity to
/// restore.
/// </summary>
public class SignInExpiredModel : SignInModel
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

    /// <summary>
    /// Set by the sign-in check once the credentials are validated; never bound from the request.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.ModelBinding.BindNever, Newtonsoft.Json.JsonIgnore]
    public SignInValidation Validation { get; set; }
}

/// <summary>
/// Outcome of a credential check: the account found and the sign-in state.
/// </summary>
public class SignInValidation
{
    public iAccountModel Account { get; set; }
    public SignInState State { get; set; }
}
