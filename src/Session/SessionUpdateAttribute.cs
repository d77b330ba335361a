/*
 * After an action runs, refreshes the stored session entity when the request has an active session
 * with an id.
 */
using System;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Session;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class SessionUpdateAttribute : ActionFilterAttribute
{
    /// <summary>
    /// Handling post action to update the active session
    /// Call Every Time You Do a Page
    /// </summary>
    public override void OnActionExecuted(ActionExecutedContext actionContext)
    {
        // Skipped when the action threw, even if a filter then handled the exception, and when the
        // response has already started.
        if (actionContext.Exception != null)
        {
            return;
        }

        
        if (actionContext.HttpContext.Response.HasStarted)
        {
            return;
        }

        var requestContext = actionContext.RequestContext();

        if (!requestContext.HasSession())
        {
            return;
        }
        ISessionContainer sessionContainer = requestContext.Session;

        // Sessions that are missing, not Active, or lacking an id are left untouched.
        if(sessionContainer.Status != eSessionState.Active)
        {
            return;
        }

        if (sessionContainer.SessionId.HasValue)
        {
           sessionContainer.UpdateSessionEntity();
        }
    }
}
