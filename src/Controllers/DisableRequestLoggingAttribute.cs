/*
 * Turns off request logging for the marked action by setting a flag on the request's
 * CmsRequestLogger before the action runs; nothing happens when no logger is registered.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Controllers {
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class DisableRequestLoggingAttribute : ActionFilterAttribute {
		public override void OnActionExecuting(ActionExecutingContext filterContext) {
			var requestContext = filterContext.RequestContext();

			var requestLogger = requestContext.GetService<CmsRequestLogger>();
			if (requestLogger != null) {
				requestLogger.SetDisableRequestLogging(true);
			}
		}
	}
}
