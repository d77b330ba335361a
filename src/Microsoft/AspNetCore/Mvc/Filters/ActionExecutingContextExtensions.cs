/*
 * Lets MVC action filters resolve services from the current request's service provider, both
 * before and after the action runs.
 */
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms;

namespace Microsoft.AspNetCore.Mvc.Filters;

public static class ActionExecutingContextExtensions
{
    public static CmsRequestContext RequestContext(this ActionExecutingContext filterContext)
    {
        // GetService returns null rather than throwing when CmsRequestContext is not registered.
        return filterContext.HttpContext.RequestServices.GetService<CmsRequestContext>();
    }

    public static CmsRequestContext RequestContext(this ActionExecutedContext filterContext)
    {
        return filterContext.HttpContext.RequestServices.GetService<CmsRequestContext>();
    }

    public static T GetService<T>(this ActionExecutingContext filterContext)
    {
        return filterContext.HttpContext.RequestServices.GetService<T>();
    }
}
