/*
 * Resolves which roles may call a given controller action and offers the result as JSON for a
 * view; the JSON form goes through Serialize with MVC's Newtonsoft settings.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html
{
    public static class HtmlHelperAuthorizationActionExtensions
    {
        public static HtmlString GetRolesForActionJson<Tc>(this IHtmlHelper htmlHelper, Expression<Action<Tc>> action)
            where Tc : Controller
        {
            var rolesForAction = htmlHelper.GetRolesForAction(action);
            return htmlHelper.Serialize(rolesForAction);
        }

        /// <summary>
        /// Gets the roles for the action
        /// </summary>
        public static List<uint> GetRolesForAction<TC>(this IHtmlHelper htmlHelper, Expression<Action<TC>> action) where TC : Controller
        {
            // Only a method call such as c => c.Edit(0) is accepted. Its arguments are never
            // evaluated; just the called MethodInfo and the controller type TC go to the
            // authorization service.
            if (!(action.Body is MethodCallExpression methodCallExpression))
            {
                throw new Exception("Expression must be a MethodCallExpression");
            }
            var methodInfo = methodCallExpression.Method;
            var controllerType = typeof(TC);
            return htmlHelper.GetService<Cms.Authentication.ICmsAuthorizationService>().GetRolesForAction(htmlHelper.RequestContext(), controllerType, methodInfo);
        }
    }
}
