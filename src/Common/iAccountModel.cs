/*
 * Extends the account identifier with email, switches, avatar path, linked domains, login-failure
 * data, and password salt and secret fields.
 */
namespace QuaraNo.Cms.Common
{
    public interface iAccountModel : IAccountIdentifier
    {
        string? Email { get; }
        int? Switches { get; }
        string? AvatarVirtualPath { get; set; }

        List<Account.CmsAccountDomain> Domains { get; set; }
        int? LoginFailed { get; }
        DateTime? DateLastAttempt { get; }
        bool? PasswordChange { get; }
        string? Salt { get; }
        string? Secret { get; }
    }
}
