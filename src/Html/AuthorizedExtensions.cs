/*
 * Razor helpers that answer whether the current request may do something. Each one gets the
 * request context from the HTML helper and hands the check to that context or to authorization
 * attributes. The expression overload reads the target action method and its controller type
 * without running the call. It checks the method's attribute first and then the class's attribute:
 * if either fails, access is denied, and if neither exists, access is allowed.
 */
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Controllers.Attributes;
using QuaraNo.Cms.Extensions.RequestContext;
using System;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Runtime.CompilerServices;

namespace QuaraNo.Cms.Html
{
    public static class AuthorizedExtensions
    {
        public static bool IsAuthorized(this IHtmlHelper htmlHelper, CmsAuthorizationRoles role)
        {
            var context = htmlHelper.RequestContext();

            return context.IsAuthorized(role);
        }

        public static bool IsAuthorized(this IHtmlHelper htmlHelper, uint id)
        {
            var context = htmlHelper.RequestContext();

            return context.IsAuthorized(id);
        }

        public static bool IsAuthorized<T>(this IHtmlHelper htmlHelper, Expression<Action<T>> action) where T : Controller
        {
            var context = htmlHelper.RequestContext();

            // The lambda body must be a direct method call, such as c => c.Edit(0); anything else,
            // like a property access, throws before any check.
            var callExpression = action.Body as MethodCallExpression;
            if (callExpression == null)
                throw new Exception("Expression must be a MethodCallExpression");

            AuthorizationRequiredAttribute attribute;

            // Get method level attribute
            attribute = callExpression.Method.GetCustomAttributes<AuthorizationRequiredAttribute>().FirstOrDefault();
            // Only Ok and AllowEveryone count as passing; any other validation result returns
            // false without looking at the class attribute.
            if (attribute != null && attribute.IsAuthorized(context) is not (AuthorizationValidation.Ok or AuthorizationValidation.AllowEveryone))
                return false;

            // Get class level attribute
            attribute = typeof(T).GetTypeInfo().GetCustomAttributes<AuthorizationRequiredAttribute>().FirstOrDefault();
            if (attribute != null && attribute.IsAuthorized(context) is not (AuthorizationValidation.Ok or AuthorizationValidation.AllowEveryone))
                return false;

            // With no attribute on either level, the action is treated as open.
            return true;
        }

    }
}
