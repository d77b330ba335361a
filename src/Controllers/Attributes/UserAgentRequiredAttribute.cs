/*
 * Rejects requests lacking a user agent before the action runs, by throwing
 * UserAgentRequiredException, an InvalidRequestException.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Controllers.Attributes;

public class UserAgentRequiredException : InvalidRequestException
{
    public UserAgentRequiredException()
    {
    }
}

public class UserAgentRequiredAttribute : ActionFilterAttribute
{
    public override void OnActionExecuting(ActionExecutingContext context)
    {
        // A null context or HttpContext gives null here, so it also throws.
        string ua = context?.HttpContext?.Request.UserAgent();

        if (string.IsNullOrEmpty(ua))
        {
            throw new UserAgentRequiredException();
        }

        base.OnActionExecuting(context);
    }
}
