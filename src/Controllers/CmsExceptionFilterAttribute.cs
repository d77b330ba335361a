/*
 * Turns exceptions thrown by MVC actions into responses. OnException logs each exception not yet
 * handled through ICmsExceptionHandler and clears the response. It then asks
 * ValidateRequiresAjaxResponse whether the caller expects JSON. If so, HandleAjaxRequestException
 * sets a JsonResult carrying an ExceptionResponseResult and a status code, and the exception is
 * marked handled; otherwise it stays unhandled for later handling. GetStatusCode and RenderView
 * are overridable helpers that map an exception to a status code and render a view to a string.
 */
using System;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.ErrorHandling;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Cms.Session;
using QuaraNo.Common.Localization;
using QuaraNo.Cms.Authentication;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Controllers;


namespace QuaraNo.Cms.Controllers;

public class CmsExceptionFilterAttribute : ExceptionFilterAttribute
{
	protected readonly CmsRequestContext requestContext;
	protected readonly ICmsExceptionHandler CmsExceptionHandler;


	public CmsExceptionFilterAttribute(CmsRequestContext requestContext, ICmsExceptionHandler cmsExceptionHandler)
	{
		this.requestContext = requestContext;
		this.CmsExceptionHandler = cmsExceptionHandler;
	}

	public override void OnException(ExceptionContext context)
	{
		// An exception that another filter already handled is not logged or changed again.
		if (context.ExceptionHandled)
			return;
		
		var exception = context.Exception;
		CmsExceptionHandler.LogException(context.HttpContext, exception);
		// Clearing drops the headers and body the action had already written, so the error result
		// is not mixed with partial output.
		context.HttpContext.Response.Clear();
		if (ValidateRequiresAjaxResponse(context))
		{
			HandleAjaxRequestException(context);
			context.ExceptionHandled = true;			
		}
		base.OnException(context);
	}
	protected virtual bool IsAdmin(ExceptionContext context)
	{
		var requestContext = context.HttpContext.RequestServices.GetService<CmsRequestContext>();
		// A request with no account counts as not admin, and only admins get the stack trace in
		// the JSON error.
		return requestContext.Account != null && requestContext.IsAuthorized(Authentication.CmsAuthorizationRoles.Admin);
	}

	public virtual void HandleAjaxRequestException(ExceptionContext context)
	{
		var exception = context.Exception;
		var response = new ExceptionResponseResult { Succes = false, Error = exception.Message, Stacktrace = IsAdmin(context) ? exception.StackTrace : null };
		
		if (exception is CmsExceptionBase cmsException) {
			context.HttpContext.Response.StatusCode = cmsException.StatusCode;

			
			// The localized text replaces exception.Message only when a key is set and the lookup
			// gives non-null; otherwise the raw message is kept.
			if (string.IsNullOrEmpty(cmsException.LocalizationKey) == false)
			{
				var localizer = context.HttpContext.RequestServices.GetService<ICmsStringLocalizer<Resources.CmsMessages>>();
				response.Error = localizer[cmsException.LocalizationKey] ?? response.Error;
			}
		} else {
			// Any exception that is not a CmsExceptionBase gets 500 here.
			context.HttpContext.Response.StatusCode = StatusCodes.Status500InternalServerError;
		}

		context.Result = new JsonResult(response);		
	}
	public virtual int GetStatusCode(Exception exception)
	{
		// A CmsExceptionBase with StatusCode 404 gives 404. A SessionExpiredException that is not
		// a CmsExceptionBase gives 401, and anything else gives 500.
		int result = 500;
		if (exception is CmsExceptionBase cmsException) {
			result = cmsException.StatusCode;
		} else if ( exception is SessionExpiredException)
		{
			result = StatusCodes.Status401Unauthorized;
		}
		return result;
		
	}


	public virtual string RenderView(ExceptionContext context, string view, object model) {
		var viewRenderService = context.HttpContext.RequestServices.GetService<IViewRenderService>();
		// Waits on the async render and returns the rendered markup as a string.
		return viewRenderService.RenderToStringAsync(view, model).Result;
	}

	public virtual bool ValidateRequiresAjaxResponse(ExceptionContext context)
	{
		var request = context.HttpContext.Request;
		
		// The checks run in order and the first match wins: ajax request, then Accept header, then
		// the action method.
		if (request.IsAjaxRequest()) { 			
			return true;
		}
		
		StringValues value = request.Headers["accept"];		
		// Lowercasing makes the match case-insensitive, so an Accept of "Application/JSON,
		// text/plain" qualifies.
		var result = value.ToString().ToLower().Contains("application/json");
		if (result) {
			return true;
		}

		// if there is a jsonresult/ajaxrequestattribute than a exceptionresponse MUST be returned    
		if ((context.ActionDescriptor is ControllerActionDescriptor controllerDescriptor) == false) { return false; }
		
		MethodInfo methodInfo = ((ControllerActionDescriptor)controllerDescriptor).MethodInfo;
		bool hasAjaxRequestAttribute = false;
		// The declared return type must be exactly JsonResult. An action returning IActionResult
		// or Task<JsonResult> needs AjaxRequestAttribute to get a JSON error.
		hasAjaxRequestAttribute = (methodInfo != null  && ( methodInfo.GetCustomAttribute<AjaxRequestAttribute>() != null || methodInfo.ReturnType == typeof(JsonResult)) );

		return hasAjaxRequestAttribute;
	}
}
