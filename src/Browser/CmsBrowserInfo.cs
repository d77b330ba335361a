using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Browser
{
    /// <summary>
    /// Unknown is 0, so an unset value means not yet decided. Support is given as -1 or 1.
    /// </summary>
    public enum BrowserSupported
    {
        Unknown,
        True = 1,
        False = -1,
    }

    /// <summary>
    /// Inherit is 0, so an unset value takes the parent's setting.
    /// </summary>
    public enum AllowLoginBoolean
    {
        False = -1,
        True = 1,
        Inherit = 0
    }

    public interface CmsBrowserInfo
    {
        string Label { get; }
        /// <summary>
        /// Null when the user agent has no readable version.
        /// </summary>
        int? Version { get; }

        /// <summary>
        /// BrowserFamily does a broad match
        /// It doesn't matter if a version (mobile) family is:
        /// Chrome, Chrome Mobile, Chrome Mobile WebView or Chrome Frame all  are handled as BrowserFamily.Chrome
        /// </summary>
        BrowserFamily Family { get; }

        /// <summary>
        /// Indicate if requested browser is supported
        /// available options:
        /// Unknown
        /// False =-1
        /// True =1
        /// </summary>
        BrowserSupported Supported { get; }

        /// <summary>
        /// Most of the time crawlers aren't supported
        /// </summary>
        bool IsCrawler { get; }
    }
}
