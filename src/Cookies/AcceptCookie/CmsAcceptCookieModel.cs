/*
 * Plain model of the current visitor's consent choices, filled in by the accept-cookie service.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms.Cookies.AcceptCookie
{
    public class CmsAcceptCookieModel
    {
        public bool Set { get; set; }
        public bool HasAcceptCookie { get; set; }
        public bool DisableAnalytics { get; set; }
        public bool AllowSocialMedia { get; set; }
        public List<string> AdditionalSettings { get; set; }
    }
}
