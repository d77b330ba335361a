/*
 * Declares an obsolete action filter attribute whose OnActionExecuting override has an empty body,
 * so it has no effect on a request.
 */
using System;
using Microsoft.AspNetCore.Mvc.Filters;

namespace QuaraNo.Cms.Controllers {
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
	[Obsolete]
	public class HttpsRequiredAttribute : ActionFilterAttribute {
		public override void OnActionExecuting(ActionExecutingContext filterContext) {

		}
	}
}
