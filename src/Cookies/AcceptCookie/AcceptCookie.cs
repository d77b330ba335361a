/*
 * Holds the cookie-consent payload that is serialized into the "ac" session cookie. The short JSON
 * names keep the stored cookie small, and the attribute sets the cookie key, persistent timeout,
 * prefix and JWT options.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaraNo.Cms.Cookies.AcceptCookie
{
    [AcceptCookieSessionIdentifier(Key = CmsAcceptCookieService.CookieKey, PersistentTimeout = 365, Prefix = true, UseJwt = true)]
    public class AcceptCookie
    {
        /// <summary>
        /// The version of the meta provider data used
        /// </summary>
        [JsonProperty("P")]
        public string DataPrivacyHash { get; set; }

        /// <summary>
        /// The service reads only the value 1 as disabled; null or any other value counts as
        /// enabled.
        /// </summary>
        [JsonProperty("A")]
        public int? DisableAnalytics { get; set; }

        [JsonProperty("S")]
        public int? DisableSocialMedia { get; set; }

        [JsonProperty("AS")]
        public List<string> AdditionalSettings { get; set; }

        /// <summary>
        /// Defaults to 1, which GetCurrent reads as accepted.
        /// </summary>
        [JsonProperty("v")]
        public int AcceptCookies { get; set; } = 1;

    }
}
