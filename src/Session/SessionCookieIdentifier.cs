/*
 * Builds the session cookie name once from the CMS settings, as SessionCookiePrefix followed by
 * SessionCookieID, and caches it in a static field for the process.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session;

/// <summary>
/// Every Session should have a unique Cookie identifier
/// 
/// </summary>
public abstract class SessionCookieIdentifier
{
    protected SessionCookieIdentifier()
    {
    }
    
    private static string? _SessionCookieKey;


    private static string CreateSessionCookieKey()
    {
        // The lock and the null check inside it let only one thread build the key; a settings
        // change after the first read is not picked up.
        lock (typeof(SessionCookieIdentifier))
        {
            if (_SessionCookieKey == null)
            {
                CmsSettingsHelper settings = CmsApplicationInfo.Instance.CmsSettings;
                _SessionCookieKey = settings.SessionCookiePrefix + settings.SessionCookieID;
            }
        }

        return _SessionCookieKey;
    }

    public static string Key
    {
        get
        {
            return _SessionCookieKey ?? (_SessionCookieKey = CreateSessionCookieKey());
        }
    }
}
