using Microsoft.AspNetCore.Http;
using System;
using System.Threading.Tasks;

namespace QuaraNo.Cms.ErrorHandling;

/// <summary>
/// Handler called with the request context and the exception it should deal with.
/// </summary>
public delegate void CmsExceptionTypeDelegate(HttpContext context, Exception ex);
public delegate void CmsExceptionTypeDelegate<T>(HttpContext context, T ex) where T : Exception;


/// <summary>
/// Microsoft docs suggest the exception handler builder as app.UseExceptionHandler but the code-example clarifies that a separate assembly
/// must be created with the exception generation. This does not fit in the target application concept. Also the routing is based upon the ICmsRequestContext, 
/// the exceptionHandler doesn't have access to the request when the exception is fired before invocation of the RouteEventAspect, or from code running outside of the 
/// pipeline.
/// </summary>
public interface ICmsExceptionHandler
{
	/// <summary>
	/// Handles the exception for the given request and returns a task to await.
	/// </summary>
	Task HandleException(HttpContext context);
	bool LogException(HttpContext context, Exception ex);
    /// <summary>
    /// Registers a handler for exception type T and returns the handler so calls can be chained.
    /// </summary>
    CmsExceptionHandler RegisterException<T>(CmsExceptionTypeDelegate exceptionTypeHandler) where T : Exception;

    CmsExceptionHandlerContainer ExceptionHandlerContainer { get; }
}
