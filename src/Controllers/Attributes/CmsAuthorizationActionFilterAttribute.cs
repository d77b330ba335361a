/*
 * Base MVC action filter for CMS authorization. Before an action runs, it gathers every filter on
 * the action that implements ICmsAuthorizationAttribute. It orders them by scope, descending:
 * action, then controller, then domain, then unmatched. CmsActionAuthorization then evaluates them
 * against the request context, built through a factory passed to requestContext.Storage.
 * HandleAccessValidation turns any result other than Ok or AllowEveryone into an exception.
 * Subclasses supply the check by overriding IsAuthorized, and the id overload tests session state
 * and account rights.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Routing;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Controllers.Attributes;

public abstract class CmsAuthorizationActionFilterAttribute : ActionFilterAttribute, ICmsAuthorizationAttribute
{
    /// <summary>
    /// The declaration order sets the numeric values that the descending sort uses, so Action
    /// (highest) comes first and Missing comes last.
    /// </summary>
    public enum AttributeScope
    {
        Missing,
        Domain,
        Controller,
        Action
    }
    public class CmsActionAuthorization
    {
        public CmsActionAuthorization(CmsRequestContext requestContext, List<ICmsAuthorizationAttribute> attributes)
        {
            Authorizations = attributes;
            Access = DetermineAccess(requestContext, attributes);
        }
        public List<ICmsAuthorizationAttribute> Authorizations { get; private set; }
        public AuthorizationValidation Access { get; private set; }

        public AuthorizationValidation DetermineAccess(CmsRequestContext requestContext, List<ICmsAuthorizationAttribute> authorizations)
        {
            // No attributes means no restriction.
            if (authorizations.IsEmpty())
                return AuthorizationValidation.Ok;

            // Every switch branch returns, so only the first attribute decides. For example, an
            // action-level attribute returning False followed by a controller-level one returning
            // Ok gives False.
            foreach (ICmsAuthorizationAttribute autho in authorizations)
            {
                // authorization needs from either any or onlyauthorized
                AuthorizationValidation result = autho.IsAuthorized(requestContext);
                switch (result)
                {
                    case AuthorizationValidation.Ok:
                        return AuthorizationValidation.Ok;
                    case AuthorizationValidation.AllowEveryone:
                    default:
                        return result;
                }
            }

            // no attribute found or needed
            return AuthorizationValidation.Ok;
        }
    }

    [DebuggerStepThrough]
    public override void OnActionExecuting(ActionExecutingContext filterContext)
    {
        // Authorization runs before the base call, so a thrown exception stops the pipeline before
        // the action executes.
        this.OnActionExecutingAuthorization(filterContext);
        base.OnActionExecuting(filterContext);
    }

    protected virtual void OnActionExecutingAuthorization(ActionExecutingContext filterContext)
    {
        // Without a request context nothing can be checked, so it throws instead of letting the
        // action run.
        CmsRequestContext requestContext = filterContext.RequestContext() ?? throw new Exception("Can't validate authorization. Context is missing");
        OnActionExecutingAuthorization(filterContext, requestContext);
    }

    protected virtual void OnActionExecutingAuthorization(ActionExecutingContext filterContext, CmsRequestContext requestContext)
    {
        HttpRequest request = filterContext.HttpContext.Request;

        CmsActionAuthorization result = requestContext.Storage(() =>
        {
            List<ICmsAuthorizationAttribute> attributes = filterContext.Filters
            .Where(f => f.GetType().HasInterface(typeof(ICmsAuthorizationAttribute)))
            .Cast<ICmsAuthorizationAttribute>()
            .OrderByDescending(f => Scope(filterContext, f))
            .ToList();
            var res = new CmsActionAuthorization(requestContext, attributes); ;
            return res;
        });

        this.HandleAccessValidation(request, result.Access);
    }

    [DebuggerHidden]
    [DebuggerStepThrough]
    protected virtual void HandleAccessValidation(HttpRequest request, AuthorizationValidation access)
    {
        // Each failure kind maps to its own exception, and any value not listed falls to
        // InvalidSessionException. RequiresJsonResponse is set from IsAjaxRequest.
        switch (access)
        {
            case AuthorizationValidation.NotAuthenticated:
                throw new NotSignedInException()
                {
                    RequiresJsonResponse = request.IsAjaxRequest()
                };
            case AuthorizationValidation.SessionExpired:
                throw new SessionExpiredException()
                {
                    RequiresJsonResponse = request.IsAjaxRequest()
                };
            case AuthorizationValidation.SessionInvalid:
                throw new InvalidSessionException()
                {
                    RequiresJsonResponse = request.IsAjaxRequest()
                };
            case AuthorizationValidation.False:
                throw new NotAuthorizedException()
                {
                    RequiresJsonResponse = request.IsAjaxRequest()
                };
            default:
                throw new InvalidSessionException() { RequiresJsonResponse = request.IsAjaxRequest() };
            case AuthorizationValidation.Ok:
            case AuthorizationValidation.AllowEveryone:
                return;
        }
    }

    protected virtual AttributeScope Scope(ActionExecutingContext filterContext, ICmsAuthorizationAttribute current)
    {
        // first check if it's on domain level
        if (current is CmsDomainAuthorizationAttribute)
            return AttributeScope.Domain;

        // The attribute is matched by reference against the action's filter descriptors. A
        // global-scope descriptor, or none at all, yields Missing and so sorts last.
        FilterDescriptor filter = filterContext.ActionDescriptor.FilterDescriptors
            .Select(filterDescriptor => filterDescriptor)
            .FirstOrDefault(filterDescriptor => filterDescriptor.Filter == current);
        if (filter == null)
            return AttributeScope.Missing;
        if (filter.Scope == FilterScope.Action)
            return AttributeScope.Action;
        if (filter.Scope == FilterScope.Controller)
            return AttributeScope.Controller;
        return AttributeScope.Missing;
    }

    public virtual AuthorizationValidation IsAuthorized(CmsRequestContext requestContext)
    {
        // The base check allows everything, so a subclass that does not override it grants access.
        return AuthorizationValidation.Ok;
    }

    public virtual AuthorizationValidation IsAuthorized(CmsRequestContext requestContext, uint id)
    {
        ISessionContainer session = requestContext.Session;
        // Session state is checked before account and rights, so an expired session reports
        // SessionExpired rather than a plain False.
        if (session?.Status == null)
            return AuthorizationValidation.False;

        if (session.Status == eSessionState.Invalid)
            return AuthorizationValidation.SessionInvalid;

        if (session.Status == eSessionState.Expired)
            return AuthorizationValidation.SessionExpired;

        if (!session.HasSession()
            || !session.HasAccount()
            || !requestContext.IsAuthorized(id))
        {
            return AuthorizationValidation.False;
        }

        return AuthorizationValidation.Ok;
    }
}
