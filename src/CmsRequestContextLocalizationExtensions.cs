/*
 * Localization shortcuts on the request context: StringLocalizer<T> resolves an
 * ICmsStringLocalizer<T> through the context's Storage, and CmsMessages looks up a single key in
 * the localizer for the CmsMessages resource.
 */
using QuaraNo.Cms.Resources;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms
{
    public static class CmsRequestContextLocalizationExtensions
    {
        public static string CmsMessages(this CmsRequestContext requestContext, string key)
        {
            return requestContext.StringLocalizer<CmsMessages>()[key];
        }

        public static ICmsStringLocalizer<T> StringLocalizer<T>(this CmsRequestContext requestContext) where T : class
        {
            return requestContext.Storage(() =>
            {
                return requestContext.GetService<ICmsStringLocalizer<T>>();
            });
        }
    }
}
