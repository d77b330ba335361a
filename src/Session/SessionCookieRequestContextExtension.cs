/*
 * Returns the SessionCookieIdentifierAttribute declared directly on T, ignoring inherited
 * declarations, typed as ISessionCookieIdentifierAttribute. Returns null when T has none; the
 * request context is only the extension target.
 */
using System.Reflection;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public static class SessionCookieRequestContextExtension
    {
        public static ISessionCookieIdentifierAttribute GetSessionCookieIdentifierAttribute<T>(this CmsRequestContext requestContext) where T : class, new()
        {
            return typeof(T).GetTypeInfo().GetCustomAttribute<SessionCookieIdentifierAttribute>(false);
        }
    }
}
