/*
 * Sets up the CMS session cookie attribute with the shared identifier key, HttpOnly and Secure;
 * the second constructor swaps only the key.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session;

public class CmsSessionCookieIdentifierAttribute : SessionCookieIdentifierAttribute
{
    public CmsSessionCookieIdentifierAttribute()
    {
        Key = SessionCookieIdentifier.Key;
        HttpOnlyCookie = true;
        SecureCookie = true;
    }

    public CmsSessionCookieIdentifierAttribute(string key)
        : this()
    {
        Key = key;
    }
}
