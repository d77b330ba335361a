/*
 * Holds the session id, account id and a random value that together identify a session to refresh
 * before it expires.
 */
namespace QuaraNo.Cms.Session;

public class SessionExpiresRefreshToken
{
    /// <summary>
    /// Session Id
    /// </summary>
    public uint? S { get; set; }

    /// <summary>
    /// Account Id
    /// </summary>
    public uint? A { get; set; }

    /// <summary>
    /// RANDOM 
    /// </summary>
    public int? R { get; set; }

    public static SessionExpiresRefreshToken Create(CmsRequestContext requestToken)
    {
        // Session and Account must both be set on the request context; the random value comes from
        // the context's random source.
        return new SessionExpiresRefreshToken()
               {
                   S = requestToken.Session.SessionId
                   , A = requestToken.Account.Id
                   ,R = requestToken.Random().Int32(999999)
               }
            ;
    }
}
