/*
 * Treats an exception as needing a JSON error response when the request is an AJAX request or
 * carries the JSON content type.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Controllers.Extensions {
	public static class HttpRequestExtensions {
		public static bool ValidateRequiresAjaxResponse(this ExceptionContext filterContext) {
			var request = filterContext.HttpContext.Request;

			return request.IsAjaxRequest() || request.ValidateContentType(HttpExtension.JsonContentType);
		}
	}
}
