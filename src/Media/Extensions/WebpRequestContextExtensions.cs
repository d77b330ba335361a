/*
 * Reports whether the current request's Accept header mentions webp, and stores the answer in the
 * request context. Any other context, or one without a request, gives false.
 */
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Media.Extensions
{
    public static class WebpRequestContextExtensions
    {
        public static bool WebpSupported(this CmsRequestContext requestContext)
        {
            if (requestContext is RequestHelper r && r.Request != null)
            {
                // The header check is passed as a factory to the context's Storage, and the stored
                // WebpSupportModel supplies the result.
                return requestContext.Storage<WebpSupportModel>(() => new WebpSupportModel() { Value = r.Request.Headers.Accept.ToString().Contains("webp") }).Value;
            }
            
            return false;
        }

        public class WebpSupportModel
        {
            public bool Value { get; set; }
        }
    }
}
