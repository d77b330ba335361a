/*
 * Decides whether an exception should get a JSON error response. It does for AJAX requests, for an
 * Accept header containing application/json in any letter case, and for an action method that
 * carries AjaxRequestAttribute or whose declared return type is JsonResult.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Reflection;

namespace QuaraNo.Cms.Controllers.Extensions;

public static class HttpRequestExtensions
{
    public static bool ValidateRequiresAjaxResponse(this ExceptionContext context)
    {
        HttpRequest request = context.HttpContext.Request;
        if (request.IsAjaxRequest()) return true;

        var acceptContentType = request.Headers["accept"];
        bool requestForJsonResponse = acceptContentType.ToString().ToLower().Contains("application/json");
        if (requestForJsonResponse) return true;

        if (context.ActionDescriptor is ControllerActionDescriptor casted)
        {
            MethodInfo methInfo = casted.MethodInfo;
            if (methInfo != null)
            {
                // The return type must be JsonResult itself; IActionResult or Task<JsonResult> do
                // not match.
                return methInfo.GetCustomAttribute<AjaxRequestAttribute>() != null || methInfo.ReturnType == typeof(JsonResult);
            }
        }
        return false;
    }
}
