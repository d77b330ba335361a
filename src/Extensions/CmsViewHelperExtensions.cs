/*
 * Resolves which layout view a CMS page renders with, and offers small view helpers for adding
 * body CSS classes and rendering a partial view to a string. DetectLayout walks a fixed priority
 * chain: an explicit layout, the action node's layout, the domain's default layout, the configured
 * defaults, the domain's portal layout node, then a hard-coded portal view. Both GetLayoutPath
 * overloads feed that chain. Candidates found from the node or the domain are written back to
 * viewHelper.Layout, so later reads of the property see the resolved path.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Extensions;

public static class CmsViewHelperExtensions
{
    /// <summary>
    /// Checks current settings of the node to see if a special layout has been configured
    /// </summary>
    public static string DetectLayout(this CmsViewHelper viewHelper)
    {
        var layout = viewHelper.Layout;

        if (layout != null && layout.Length > 0)
        {
            // When ValidateLayoutViewPath is off, any non-empty layout is accepted; when it is on,
            // the layout must exist as a view. A failed check does not try the node or the domain
            // and falls through to the defaults below.
            if ((viewHelper.ValidateLayoutViewPath && viewHelper.ValidateViewExists(layout)) || viewHelper.ValidateLayoutViewPath == false)
                return layout;
        }
        else
        {
            // The domain default is tried only when the action node is null or yields no layout,
            // so a node layout that fails validation skips straight to the defaults. A rejected
            // candidate stays in viewHelper.Layout unless DefaultLayout overwrites it.
            if (viewHelper.ActionNode != null && (layout = GetLayoutPath(viewHelper, viewHelper.ActionNode)) != null && layout.Length > 0)
            {
                // If Layout is not valid, continue to look further
                viewHelper.Layout = layout;
                if ((viewHelper.ValidateLayoutViewPath && viewHelper.ValidateViewExists(viewHelper.Layout)) || viewHelper.ValidateLayoutViewPath == false)
                    return viewHelper.Layout;
            }
            else if ((layout = GetLayoutPath(viewHelper, viewHelper.RequestContext.Domain)) != null && layout.Length > 0)
            {
                viewHelper.Layout = layout;
                if ((viewHelper.ValidateLayoutViewPath && viewHelper.ValidateViewExists(viewHelper.Layout)) || viewHelper.ValidateLayoutViewPath == false)
                    return viewHelper.Layout;
            }
        }

        var requestContext = viewHelper.RequestContext;
        var viewHelperDefaults = requestContext.GetService<ICmsViewHelperDefaults>();
        // The defaults and the portal layout are returned without view validation, and only
        // DefaultLayout is stored on viewHelper.Layout.
        if ((layout = viewHelperDefaults.DefaultLayout) != null && layout.Length > 0)
        {
            return viewHelper.Layout = layout;
        }
        else if (requestContext.Domain is { FkPortalLayout: { } fkPortalLayout, } &&
        requestContext.NodeViewCache().FirstOrDefault(n => n.Id == fkPortalLayout) is { ViewType: eNodeViewType.Layout, ViewPath: { } layoutViewPath } &&
        layoutViewPath.Length > 0)
        {
            return layoutViewPath;
        }

        return "~/Portal/Views/Cms/Layout/PortalView.cshtml";
    }

    public static string? GetLayoutPath(this CmsViewHelper viewHelper, SiteNode? node)
    {
        if (node == null)
            return null;

        return node.GetLayoutPath(viewHelper.RequestContext);
    }

    /// <summary>
    /// Reads FkLayoutDefault from the request context's domain and returns the ViewPath of the
    /// layout-type cached node view with that id, or null when no default is set or none matches.
    /// </summary>
    public static string? GetLayoutPath(this CmsViewHelper viewHelper, IDomainEntity domain)
    {
        if (viewHelper.RequestContext.Domain.FkLayoutDefault is null)
            return null;

        var fkLayout = viewHelper.RequestContext.Domain.FkLayoutDefault;

        return viewHelper.RequestContext
            .NodeViewCache()
            .LayoutOnly()
            .FirstOrDefault(l => l.Id == fkLayout)?.ViewPath;
    }

    public static void AddBodyClass(this CmsViewHelper viewHelper, string bodyClass)
    {
        // Null or empty classes are ignored. The container is created on first use, so BodyClass
        // stays null until a class is added.
        if (string.IsNullOrEmpty(bodyClass))
            return;

        (viewHelper.BodyClass ??= new CssClassContainer()).Add(bodyClass);
    }

    public static string PartialAsString(this IHtmlHelper htmlHelper, string viewPath)
        => PartialAsString(htmlHelper, viewPath, null);

    /// <summary>
    /// As Html.Partial, the view gets a copy of the calling view's ViewData with the model.
    /// </summary>
    public static string PartialAsString(this IHtmlHelper htmlHelper, string viewPath, object? model)
        => htmlHelper.GetService<IViewRenderService>().RenderToString(viewPath, model, new ViewDataDictionary<object>(htmlHelper.ViewData, model));

    public static string PartialAsString(this CmsRequestContext requestContext, string viewPath)
        => PartialAsString(requestContext, viewPath, null);

    /// <summary>
    /// Unlike the IHtmlHelper overloads, no ViewData is passed, so the partial sees none of a
    /// calling view's ViewData entries.
    /// </summary>
    public static string PartialAsString(this CmsRequestContext requestContext, string viewPath, object? model)
        => requestContext.GetService<IViewRenderService>().RenderToString(viewPath, model);
}
