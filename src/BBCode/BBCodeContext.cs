/*
 * Gives tag callbacks the read-only settings of one BBCode parse run. It also exposes an Errors
 * list the callbacks can add to and a URL resolver.
 */
namespace QuaraNo.Cms.BBCode
{
    /// <summary>
    /// Parsed BBCode context for callbacks
    /// </summary>
    public interface BBCodeContext
    {
        bool AbsoluteUrls { get; }

        bool SimpleHTMLEncode { get; }

        bool FirstBlockElementOnly { get; }

        List<string> Errors { get; }

        bool CreateParagraphs { get; }

        bool AbsoluteUrlTarget { get; }

        string PageUrl { get; }

        string ResolveUrl(string url);

        CmsRequestContext RequestContext { get; }
    }
}
