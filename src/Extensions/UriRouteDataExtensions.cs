/*
 * Recovers route values, such as controller and action, for any URI by matching its path against
 * the template of the route named "default_route" in the current ActionContext's route collection.
 * A failure to find the collection, the route or a match throws.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Template;

namespace QuaraNo.Cms.Extensions;

public static class UriRouteDataExtensions
{
    public static RouteValueDictionary MatchRouting(this Uri uri, IServiceProvider serviceProvider)
    {
        // Requires an ActionContext that can be resolved from the provider and has a
        // RouteCollection among its routers.
        var context = serviceProvider.GetService<Microsoft.AspNetCore.Mvc.ActionContext>();
        var defaultRoutingData = context.RouteData;
        var routeCollection = defaultRoutingData.Routers.OfType<RouteCollection>().FirstOrDefault() ?? throw new Exception("RouteCollection not available");
        Route? route = null;
        for (var i = 0; i < routeCollection.Count; i++)
        {
            if (routeCollection[i] is Route r && r.Name == "default_route")
            {
                route = r;
                break;
            }
        }
        if (route is null)
            throw new Exception("Default rout not found");

        var parsedTemplate = route.ParsedTemplate;
        // Route defaults fill values missing from the path. For a template such as
        // {controller=Home}/{action=Index}, the path /News gives controller News and action Index.
        var matcher = new TemplateMatcher(parsedTemplate, route.Defaults);
        var values = new RouteValueDictionary();
        // AbsolutePath excludes the query string, so only the path is matched against the
        // template.
        if(!matcher.TryMatch(uri.AbsolutePath, values))
            throw new Exception("Could not identity controller and action");

        return values;
    }
}
