/*
 * Returns true when the referrer's host matches the context's Uri host, ignoring case, and false
 * when there is no referrer.
 */
namespace QuaraNo.Cms.Requests;

public static partial class RequestHelperExtensions {
    public static bool IsRefererCurrentDomain(this CmsRequestContext requestContext) {
        var referer = requestContext.UrlReferrer();

        return referer        != null &&
               string.Equals(requestContext.Uri().Host, referer.Host,
                             StringComparison.OrdinalIgnoreCase);
    }
}
