/*
 * Renders a site node as a navigation list string. SetOptions supplies the maximum depth, the
 * selected node, the attributes, the flags and the route values.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Html;

public interface ICmsNodeNavigationListRenderer
{
    string Render(SiteNode node);
    void SetOptions(int maxDepth, SiteNode selected, IDictionary<string, object> htmlAttributes, NavigationListOptions? options, Dictionary<string, string> routeValue);
}
