/*
 * Parses the Referer request header as an absolute Uri, returning null when it is absent or not
 * absolute.
 */
namespace Microsoft.AspNetCore.Http;

public static class HttpRefererExtensions
{
    public static Uri? Referer(this HttpRequest Request)
    {
        string Referer = Request.Headers.Referer;

        if (!Uri.TryCreate(Referer, UriKind.Absolute, out Uri? result))
        {
            return null;
        }
        return result;
    }
}
