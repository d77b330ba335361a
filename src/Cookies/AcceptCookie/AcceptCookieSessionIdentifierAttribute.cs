/*
 * Makes the accept cookie's identifier the fixed attribute Key rather than a per-request value.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace QuaraNo.Cms.Cookies.AcceptCookie
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AcceptCookieSessionIdentifierAttribute : Common.SessionCookieIdentifierAttribute
    {
        public AcceptCookieSessionIdentifierAttribute() : base()
        {

        }
        public AcceptCookieSessionIdentifierAttribute(string key) : base(key)
        {

        }
        public AcceptCookieSessionIdentifierAttribute(string key, bool useHttpOnlyCookie, bool useSecureCookies) : base(key, useHttpOnlyCookie, useSecureCookies)
        {

        }

        /// <summary>
        /// Every request therefore looks up the same cookie name, whatever the request context
        /// holds.
        /// </summary>
        public override string GetCookieID(CmsRequestContext requestContext)
        {
            return Key;
        }
    }
}
