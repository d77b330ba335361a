/*
 * Sends requests to MVC actions through the IRouter interface. RouteAsync asks the action selector
 * for candidates and then for the best one. When one is found, it stores a handler on the route
 * context, and the action runs only when that handler is later executed. With no candidate or no
 * best action the handler stays unset, which tells routing that this router did not match.
 * GetVirtualPath never produces a path.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Mvc.Infrastructure;

namespace QuaraNo.Cms.Compatibility;

public class CmsMvcRouteHandler : IRouter
{
    private readonly IActionInvokerFactory _actionInvokerFactory;
    private readonly IActionSelector _actionSelector;
    private readonly ILogger _logger;
    private readonly DiagnosticListener _diagnosticListener;

    public CmsMvcRouteHandler(
        IActionInvokerFactory actionInvokerFactory,
        IActionSelector actionSelector,
        DiagnosticListener diagnosticListener,
        ILoggerFactory loggerFactory)
    {
        _actionInvokerFactory = actionInvokerFactory;
        _actionSelector       = actionSelector;
        _diagnosticListener   = diagnosticListener;
        _logger = loggerFactory.CreateLogger<CmsMvcRouteHandler>();
    }

    public virtual VirtualPathData GetVirtualPath(VirtualPathContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        // Returning null means this router contributes no URL when links are generated.
        return null;
    }

    public virtual Task RouteAsync(RouteContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        var candidates = _actionSelector.SelectCandidates(context);
        if (candidates == null || candidates.Count == 0)
        {
            return Task.CompletedTask;
        }

        var action = _actionSelector.SelectBestCandidate(context, candidates);
        if (action == null)
        {
            return Task.CompletedTask;
        }

        // The closure captures the chosen action, so selection happens once, while the invoker is
        // built per execution of the handler.
        context.Handler = (c) =>
        {
            // Route data is read from the HttpContext when the handler runs, not from the
            // RouteContext passed to RouteAsync.
            var routeData = c.GetRouteData();
            var actionContext = new ActionContext(context.HttpContext, routeData, action);

            var invoker = _actionInvokerFactory.CreateInvoker(actionContext);
            if (invoker == null)
            {
                // A missing invoker means the action cannot be executed, so it fails loudly
                // instead of completing silently.
                throw new InvalidOperationException();
            }

            return invoker.InvokeAsync();
        };

        return Task.CompletedTask;
    }
}
