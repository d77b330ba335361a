/*
 * Builds URL paths for controller actions from a MethodInfo or from a lambda that calls the
 * action, so no literal action or controller strings are needed. Every overload extracts an action
 * name and a controller type name and passes them to GetByLinkGenerator. That method drops a
 * trailing "Controller" and asks the request's LinkGenerator for the path.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace QuaraNo.Cms
{
    public static class UrlHelperActionExtensions
    {
        #region Action Methods

        public static string Action(this IUrlHelper url, MethodInfo method)
        {
            return url.Action(method, null);
        }

        public static string Action(this IUrlHelper url, MethodInfo method, object routeValue)
        {
            if (method == null)
            {
                throw new NullReferenceException();
            }

            var action = method.Name;
            // The controller is the method's declaring type, so an action inherited from a base
            // controller yields the base class name.
            var controller = method.DeclaringType.Name;
            return url.GetByLinkGenerator(action, controller, routeValue);
        }
        #endregion


        #region Generics

        public static string Action<T>(this IUrlHelper url, Expression<Action<T>> action)
                where T : Controller
        {
            return url.Action(action, null);
        }

        public static string Action(this IUrlHelper url, Expression<Action> expression)
        {
            var methodCall = expression.Body as MethodCallExpression;
            if (methodCall == null)
            {
                throw new ArgumentException(
                 "Invalid Expression. Expression should consist of a Method call only.");
            }
            // The controller comes from the runtime type of the constant instance the lambda calls
            // on, e.g. () => this.Index() written inside a controller, where this is captured as a
            // constant.
            string controller = (methodCall.Object as ConstantExpression).Value.GetType().Name;
            return url.GetByLinkGenerator(methodCall.Method.Name, controller, null);
        }

        public static string Action(this IUrlHelper url, Expression<Action> expression, object routeValue)
        {
            var methodCall = expression.Body as MethodCallExpression;
            if (methodCall == null)
            {
                throw new ArgumentException(
                 "Invalid Expression. Expression should consist of a Method call only.");
            }
            string controller = (methodCall.Object as ConstantExpression).Value.GetType().Name;
            return url.GetByLinkGenerator(methodCall.Method.Name, controller, routeValue);
        }

        /// <summary>
        /// Unlike the parameterless-lambda overloads, this one takes the controller name from T, so
        /// the lambda's target instance is never inspected.
        /// </summary>
        public static string Action<T>(this IUrlHelper url, Expression<Action<T>> action, object routeValue)
                    where T : Controller
        {
            var methodCall = action.Body as MethodCallExpression;
            if (methodCall == null)
            {
                throw new Exception("Expression must be a MethodCallExpression");
            }

            var methodName = methodCall.Method.Name;
            var controllerName = typeof(T).Name;
            return url.GetByLinkGenerator( methodName, controllerName, routeValue);
        }


        #endregion

        private static string GetByLinkGenerator(this IUrlHelper url, string action, string controller,  object routeValues)
        {
            // The suffix check ignores case and removes 10 characters, e.g. "HomeController"
            // becomes "Home". A name without the suffix is used as is.
            if (controller.EndsWith("controller", StringComparison.OrdinalIgnoreCase))
            {
                controller = controller.Substring(0, controller.Length - 10);
            }

            // GetPathByAction returns only the path, without a host, and returns null when no
            // route matches the action, controller and values.
            var generator = url.ActionContext.HttpContext.RequestServices.GetService<LinkGenerator>();
            return generator.GetPathByAction(action, controller, routeValues);
        }
    }
}
