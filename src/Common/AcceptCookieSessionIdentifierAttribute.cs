/*
 * Session cookie identifier attribute for classes, whose cookie ID is always its configured Key.
 */
using System;

namespace QuaraNo.Cms.Common
{
    [AttributeUsageAttribute(AttributeTargets.Class)]
    public class AcceptCookieSessionIdentifierAttribute : SessionCookieIdentifierAttribute
    {
        public AcceptCookieSessionIdentifierAttribute()
            : base()
        { }

        public AcceptCookieSessionIdentifierAttribute(String key)
            : base(key)
        { }

        public AcceptCookieSessionIdentifierAttribute(String key, Boolean useHttpOnlyCookie, Boolean useSecureCookies)
            : base(key, useHttpOnlyCookie, useSecureCookies)
        { }

        /// <summary>
        /// Returns Key without reading requestContext, so every request sees the same cookie ID for
        /// a given attribute instance.
        /// </summary>
        public override String GetCookieID(CmsRequestContext requestContext)
        {
            return this.Key;
        }
    }
}
