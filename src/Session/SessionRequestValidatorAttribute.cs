/*
 * An action filter that rejects a request before the action runs unless the scoped
 * ISessionRequestValidationContextService validates its session request token.
 */
using System;
using System.Diagnostics;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session;

/// <summary>
/// Filter to validate Session Request
/// Do not allow anonymous session request
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
[DebuggerStepThrough]
public class SessionRequestValidatorAttribute : ActionFilterAttribute
{
    public override void OnActionExecuting(ActionExecutingContext actionContext)
    {
        base.OnActionExecuting(actionContext);
        
        ISessionRequestValidationContextService validationContextService = actionContext.GetService<ISessionRequestValidationContextService>();

        // Only true passes. Both false and null lead to an InvalidRequestException carrying the
        // localized ErrorSessionValidationMismatch message, a type that CmsExceptionHandler
        // registers a logging delegate for.
        if (validationContextService.Validate(actionContext) == true)
        {
            return;
        }
        
        string validHeaderValue = actionContext.RequestContext().CmsMessages("ErrorSessionValidationMismatch");
        
        throw new InvalidRequestException(validHeaderValue);
    }
}
