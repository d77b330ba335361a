/*
 * Expired-session sign-in input that also carries a refresh token.
 */
namespace QuaraNo.Cms;

public class SignInRefreshExpireModel : SignInExpiredModel
{
    public string RefreshToken { get; set; }
}
