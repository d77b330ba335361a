using Microsoft.AspNetCore.Http;

namespace QuaraNo.Cms.Requests;

public static partial class RequestHelperExtensions {
    /// <summary>
    /// The referrer of the current HTTP request; null for a local context or without a valid referrer.
    /// </summary>
    public static Uri? UrlReferrer(this CmsRequestContext requestContext) {
        return (requestContext as CmsOnlineRequestContext)?.Request?.Referer();
    }

    /// <summary>
    /// The absolute URI of the current HTTP request; null for a local context.
    /// </summary>
    public static Uri? Uri(this CmsRequestContext requestContext) {
        return (requestContext as CmsOnlineRequestContext)?.Request?.Uri();
    }
}
