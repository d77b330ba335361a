/*
 * Resolves a T from the request's service provider behind the view, casting the untyped result to
 * T.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public static class ServiceHtmlHelperExtensions
    {
        public static T GetService<T>(this IHtmlHelper htmlHelper)
        {
            return (T)htmlHelper.ViewContext.HttpContext.RequestServices.GetService(typeof(T));
        }
    }
}
