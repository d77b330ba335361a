/*
 * An exception filter attribute that marks the exception handled and passes the response work to
 * the ajax exception handler from the request's services.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Controllers;

namespace QuaraNo.Cms.ErrorHandling
{
    /// <summary>
    /// Request for json
    /// </summary>
    public class CmsJsonExceptionActionAttribute : CmsExceptionActionAttribute
    {
        public override void OnException(ExceptionContext exceptionContext)
        {
            // Set before delegating, so MVC does not rethrow the exception and the handler below
            // owns the response.
            exceptionContext.ExceptionHandled = true;

            var rs = exceptionContext.HttpContext.RequestServices;
            var ctx = rs.GetService<CmsRequestContext>();
            var handler = rs.GetService<CmsAjaxRequestExceptionResponseHandler>();

            handler.HandleAjaxRequestException(ctx, exceptionContext);
        }
    }
}
