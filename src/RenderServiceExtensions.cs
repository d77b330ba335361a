/*
 * Resolves the view render service from the request's services; when none is registered, the cast
 * of null makes GetRenderService return null.
 */
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms
{
    public static class RenderServiceExtensions
    {
        public static IViewRenderService GetRenderService(this CmsRequestContext requestContext)
        {
            return requestContext.GetService<IViewRenderService>();
        }
    }
}
