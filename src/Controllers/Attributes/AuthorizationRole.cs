/*
 * Declares the outcome codes of an authorization check. It also declares the contract of an
 * attribute that computes these codes from a request context and hooks into MVC action execution.
 */
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Controllers.Attributes
{
    public enum AuthorizationValidation
    {
        Ok = 0,
        AllowEveryone = 1,
        NotAuthenticated = 2,
        False = 3,
        SessionInvalid = 4,
        SessionExpired = 5,
    }

    public interface ICmsAuthorizationAttribute
    {
        AuthorizationValidation IsAuthorized(CmsRequestContext requestContext);

        void OnActionExecuting(ActionExecutingContext filterContext);
    }
}
