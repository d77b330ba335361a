/*
 * Turns exceptions from requests that expect JSON into a JSON error body. OnException marks the
 * exception handled only after HandleAjaxRequestException has set the status code, content type
 * and result; other requests are left for other handling.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using System;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers.Extensions;
using QuaraNo.Cms.ErrorHandling;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Cms.Resources;

namespace QuaraNo.Cms.Controllers {
	public class CmsAjaxRequestExceptionResponseHandler : CmsExceptionHandlerResponseBase {
		public override void OnException(CmsRequestContext requestContext, ExceptionContext context) {
			if (context.ValidateRequiresAjaxResponse()) {
				this.HandleAjaxRequestException(requestContext, context);
				context.ExceptionHandled = true;
			}
		}

		public virtual void HandleAjaxRequestException(CmsRequestContext requestContext, ExceptionContext context) {
			var ex = context.Exception;
			// Only admins get the stack trace; everyone else gets just the message.
			var result = new ExceptionResponseResult() {
				Succes = false,
				Error = ex.Message,
				Stacktrace = requestContext.IsAdmin() ? ex.StackTrace : null
			};


			if (ex is CmsExceptionBase) {
				var cmsEx = (CmsExceptionBase)ex;
				// A CMS exception may carry its own status code, falling back to 500; any other
				// exception always gives 500.
				context.HttpContext.Response.StatusCode = cmsEx.StatusCode ?? StatusCodes.Status500InternalServerError;
				if (!string.IsNullOrEmpty(cmsEx.LocalizationKey)) {
					var localizer = context.HttpContext.RequestServices.GetService<QuaraNo.Common.Localization.ICmsStringLocalizer<CmsMessages>>();
					// A localization key replaces the raw message with localized text, keeping the
					// raw message if the localizer yields null.
					result.Error = localizer[cmsEx.LocalizationKey] ?? result.Error;
				}
			} else {
				context.HttpContext.Response.StatusCode = StatusCodes.Status500InternalServerError;
			}

			context.HttpContext.Response.ContentType = "application/json";
			context.Result = new JsonResult(result);
		}
	}
}
