using System;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Cms.ErrorHandling;

/// <summary>
/// Add this attribute to controller or view in case the ExceptionHandling Middleware and Exception filter do not do the work
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class CmsExceptionActionAttribute : Attribute
{
    /// <summary>
    /// Only logs the exception and leaves ExceptionHandled unset, so the filter goes on to the next
    /// attribute and then the global handler.
    /// </summary>
    public virtual void OnException(ExceptionContext exceptionContext)
    {
        (exceptionContext.HttpContext.RequestServices.GetService<ILogger<CmsExceptionActionAttribute>>())
        .LogError(exceptionContext.Exception, exceptionContext.Exception.Message);
    }
}
