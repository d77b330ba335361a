using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// Families are spaced in steps of 1000. EnumAlternativeNames maps the browser names a user
    /// agent parser reports onto one family.
    /// </summary>
    public enum BrowserFamily
    {
        /// <summary>
        /// Empty value to indicate unknown state
        /// </summary>
        [EnumDefaultValue]
        Unknown = 0,
        /// <summary>
        /// All chrome (mobile) versions 
        /// </summary>
        [EnumAlternativeNames("Chrome", "Chrome Mobile", "Chrome Mobile WebView", "Chrome Frame")]
        Chrome = 1000,
        /// <summary>
        /// A (now older) alias for Internet Explorer
        /// </summary>
        IE = 2000,
        /// <summary>
        /// BrowserFamily does a broad match
        /// It doesn't matter if a version (mobile) family is:
        /// Internet Explorer, Internet Explorer Mobile or Internet Explorer Webapp all are handled as BrowserFamily.InternetExplorer
        /// </summary>
        InternetExplorer = 2000,
        /// <summary>
        /// All firefox versions
        /// </summary>
        [EnumAlternativeNames("Firefox", "Firefox Mobile")]
        FireFox = 3000,
        /// <summary>
        /// All Safari versions
        /// </summary>
        [EnumAlternativeNames("Safari", "Mobile Safari")]
        Safari = 4000,
        /// <summary>
        /// All Microsoft Edge versions
        /// </summary>
        [EnumAlternativeNames("Edge", "Edge Mobile")]
        Edge = 5000,
        /// <summary>
        /// All Opera versions
        /// </summary>
        [EnumAlternativeNames("Opera Coast", "Opera Mini", "Opera Neon")]
        Opera = 6000,

        /// <summary>
        /// Negative so that it stays apart from Unknown: here no user agent was sent at all.
        /// </summary>
        UserAgentNotSet = -1,
    }
}
