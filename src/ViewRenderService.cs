/*
 * Renders Razor views to strings outside the normal MVC result pipeline. A view is resolved by
 * path through IRazorViewEngine.GetView, then rendered into a StringBuilder through a hand-built
 * ViewContext. The two- and three-argument overloads take the action context from
 * ICmsActionContextFactory; the four-argument one falls back to a registered ActionContext when
 * passed null. The synchronous overloads block on the async ones.
 */
using System.IO;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms;

public class ViewRenderService : IViewRenderService
{

    private readonly IRazorViewEngine _razorViewEngine;
    private readonly ITempDataProvider _tempDataProvider;
    private readonly IServiceProvider _serviceProvider;

    public ViewRenderService(
        IRazorViewEngine razorViewEngine,
        ITempDataProvider tempDataProvider,
        IServiceProvider serviceProvider
    )
    {
        _razorViewEngine = razorViewEngine;
        _tempDataProvider = tempDataProvider;
        _serviceProvider = serviceProvider;
    }


    public bool ValidateExistenceView(string viewName)
    {
        if (_serviceProvider == null)
        {
            throw new NullReferenceException("ServiceProvider is missing");
        }

        // GetView resolves viewName as a path relative to "~", not by view-location search;
        // passing false for isMainPage means _ViewStart files are not applied.
        ViewEngineResult viewResult = _razorViewEngine.GetView("~", viewName, false);
        return viewResult.Success;
    }

    public async Task<string> RenderToStringAsync(string viewName, object model)
    {
        return await RenderToStringAsync(viewName, model, null);
    }

    public async Task<string> RenderToStringAsync(string viewName, object model, ViewDataDictionary viewData)
    {
        // Unlike the four-argument overload, this path has no fallback to a registered
        // ActionContext and throws when the factory gives none.
        var actionContext = _serviceProvider.GetService<ICmsActionContextFactory>()?.ActionContext;
        if (actionContext == null) throw new Exception("ActionContext missing from serviceProvider");


        return await RenderToStringAsync(actionContext, viewName, model, viewData);
    }

    public async Task<string> RenderToStringAsync(ActionContext actionContext, string viewName, object model, ViewDataDictionary viewData)
    {
        if (_serviceProvider == null)
        {
            throw new NullReferenceException("ServiceProvider is missing");
        }

        if (actionContext == null)
        {
            actionContext = _serviceProvider.GetService(typeof(ActionContext)) as ActionContext;
            if (actionContext == null) throw new NullReferenceException("ActionContext missing from serviceProvider");
        }

        // The HttpContext and its RequestServices are needed below to build TempData and to let
        // the view resolve services while rendering.
        if (actionContext.HttpContext == null)
        {
            throw new Exception("ActionContext is missing its httpContext");
        }

        if (actionContext.HttpContext.RequestServices == null)
        {
            throw new Exception("ActionContext its httpContext is missing a serviceProvider");
        }

        ViewEngineResult viewResult = _razorViewEngine.GetView("~", viewName, false);
        if (!viewResult.Success)
        {
            throw new InvalidOperationException(viewName + " does not match any available view");
        }

        // Supplied viewData is used as-is: the model is attached only when viewData is null, so
        // callers that pass viewData must set its Model themselves.
        if (viewData == null)
        {
            viewData = new ViewDataDictionary(new EmptyModelMetadataProvider(), new ModelStateDictionary());
            viewData.Model = model;
        }

        StringBuilder output = new StringBuilder();
        using (StringWriter sw = new StringWriter(output))
        {
            // TempData is built on the request's HttpContext, and RouteData is copied so that
            // route-aware helpers inside the view still work.
            var viewContext = new ViewContext(
                            actionContext,
                            viewResult.View,
                            viewData,
                            new TempDataDictionary(actionContext.HttpContext, _tempDataProvider),
                            sw,
                            new HtmlHelperOptions())
            {
                RouteData = actionContext.RouteData
            };
            await viewResult.View.RenderAsync(viewContext);

            // The writer is backed by output, so the buffer holds the full markup once RenderAsync
            // has completed.
            return output.ToString();
        }
    }

    public string RenderToString(string viewName, object model)
    {
        var task = RenderToStringAsync(viewName, model);
        // Wait blocks the calling thread until rendering ends, and a failure surfaces wrapped in
        // an AggregateException.
        task.Wait();

        return task.Result;
    }

    public string RenderToString(string viewName, object model, ViewDataDictionary viewData)
    {
        var task = RenderToStringAsync(viewName, model, viewData);
        task.Wait();

        return task.Result;
    }

    public string RenderToString(ActionContext actionContext, string viewName, object model, ViewDataDictionary viewData)
    {
        var task = RenderToStringAsync(actionContext, viewName, model, viewData);
        task.Wait();

        return task.Result;
    }
}
