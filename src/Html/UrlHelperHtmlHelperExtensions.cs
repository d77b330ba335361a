/*
 * Resolves the request's IUrlHelper from the view's request services.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public static class UrlHelperHtmlHelperExtensions
    {
        public static IUrlHelper UrlHelper(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.GetService<IUrlHelper>();
        }
    }
}
