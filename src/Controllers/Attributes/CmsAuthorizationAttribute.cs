/*
 * Declares a contract that pairs a check on a CmsRequestContext with a hook that receives MVC's
 * ActionExecutingContext before an action runs.
 */
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;

namespace QuaraNo.Cms.Controllers.Attributes
{
    public interface CmsAuthorizationAttribute
    {
        AuthorizationValidation IsAuthorized(CmsRequestContext requestContext);
        void OnActionExecuting(Microsoft.AspNetCore.Mvc.Filters.ActionExecutingContext filterContext);
    }
}
