/*
 * Handles exceptions thrown by MVC actions. It logs each one through the injected
 * ICmsExceptionHandler and clears an unsent response. It then offers the exception first to
 * CmsExceptionActionAttribute instances on the action method, then to those on the controller, and
 * finally to the handler's global CmsExceptionHandlerContainer. Each stage runs only while
 * context.ExceptionHandled is still false, so the first stage that sets it ends the chain. The
 * request context and exception handler come in through the constructor and are shared by every
 * stage.
 */
using System;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;

namespace QuaraNo.Cms.ErrorHandling;

public class CmsExceptionFilterAttribute : ExceptionFilterAttribute
{
    
    protected readonly CmsRequestContext requestContext;
    
    protected readonly ICmsExceptionHandler CmsExceptionHandler;

    public CmsExceptionFilterAttribute(CmsRequestContext requestContext, ICmsExceptionHandler cmsExceptionHandler)
    {
        this.requestContext = requestContext;
        this.CmsExceptionHandler = cmsExceptionHandler;
    }

    public override void OnException(ExceptionContext context)
    {
        // An exception already marked handled by an earlier filter is neither logged nor passed
        // on.
        if (context.ExceptionHandled)
        {
            return;
        }

        // A null exception is replaced by a PageNotFoundException that is also written back to the
        // context, so logging and later stages see a not-found error.
        var exception = context.Exception;

        //If no exception is set raise a exception PageNotFoundException
        exception ??= context.Exception = new PageNotFoundException();

        // Logging comes before any handling stage, so every exception that reaches this point is
        // logged even when a later stage handles it; LogException uses a type-specific delegate if
        // one is registered.
        this.CmsExceptionHandler.LogException(context.HttpContext, exception);

        // Headers and body can only be cleared before they are sent; once the response has started
        // it is left as it is.
        if (!context.HttpContext.Response.HasStarted)
        {
            context.HttpContext.Response.Clear();
        }

        if (!context.ExceptionHandled)
        {
            /*
             * Known exception handling
             */
            if (context.ActionDescriptor is ControllerActionDescriptor descriptor)
            {
                // Only controller actions carry the controller type and method info needed to look
                // up attributes; other action kinds go straight to global handling.
                HandleCmsExceptionActionAttributes(context, descriptor.ControllerTypeInfo, descriptor.MethodInfo);
            }
        }

        // Reached when no attribute handled the exception; the global container gets the shared
        // request context along with the exception context.
        if (!context.ExceptionHandled)
        {
            /*
             * Global exception handling
             */
            this.CmsExceptionHandler.ExceptionHandlerContainer.OnException(requestContext, context);
        }

        base.OnException(context);
    }

    public virtual void OnExceptionResponseType(ExceptionContext context
                                                , MethodInfo? action)
    {
        Type? responseType = action?.ReturnType;
    }


    /// <summary>
    /// Handling Cms Exception Action attributes
    ///
    /// This is very useful in API development
    /// </summary>
    /// <param name="context"></param>
    /// <param name="controllerType"></param>
    /// <param name="action"></param>
    protected virtual void HandleCmsExceptionActionAttributes(ExceptionContext context, Type? controllerType, MethodInfo? action)
    {
        // Attributes on the action method are tried before those on the controller, so a
        // method-level attribute can handle an exception before the controller's own.
        if (action != null)
        {
            MethodInfo actionMethodInfo = action;

            foreach (CmsExceptionActionAttribute attribute in actionMethodInfo.GetCustomAttributes<CmsExceptionActionAttribute>())
            {
                // An attribute that throws is skipped and the next one is tried; the first that
                // sets ExceptionHandled ends the search, including the controller loop. The base
                // CmsExceptionActionAttribute only logs and never sets it, so with that alone
                // every attribute runs and global handling follows.
                try
                {
                    attribute.OnException(context);

                    if (context.ExceptionHandled)
                    {
                        return;
                    }
                }
                catch
                {
                    //Fail Silent
                }
            }
        }

        //Check if bound on a controller
        if(controllerType != null)
        {
            foreach (CmsExceptionActionAttribute attribute in controllerType.GetCustomAttributes<CmsExceptionActionAttribute>())
            {
                try
                {
                    attribute.OnException(context);

                    if (context.ExceptionHandled)
                    {
                        return;
                    }
                }
                catch
                {
                    //Fail Silent
                }
            }
        }
    }

    protected virtual bool IsAdmin(ExceptionContext context)
    {
        // Needs both a signed-in account and the Admin role; an anonymous request returns false
        // without the role check.
        return requestContext.Account != null && requestContext.IsAuthorized(CmsAuthorizationRoles.Admin);
    }

    /// <summary>
    /// Render a view and return the rendered string
    /// </summary>
    /// <param name="context"></param>
    /// <param name="view"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public virtual string RenderView(ExceptionContext context, string view, object model)
    {
        IViewRenderService renderService = context.HttpContext.RequestServices.GetService<IViewRenderService>();

        // Waits synchronously on the async render and returns its string; the render service is
        // resolved from the request's services.
        return renderService.RenderToStringAsync(view, model).Result;
    }
}
