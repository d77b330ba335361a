using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Common;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Common.Uri;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Url helper extensions for sites and files.
/// </summary>
public static class SiteNodeUrlHelperExtensions
{
    /// <summary>
    /// Root (~)
    /// </summary>
    public const string Root = "~/";

    /// <summary>
    /// Action url for model (current node)
    /// Provides null protection.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public static string Action(this IUrlHelper urlHelper, ViewNodeModel model)
    {
        return urlHelper.Action(model.Node);
    }

    /// <summary>
    /// Action url for node.
    /// Provides null protection.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public static string Action(this IUrlHelper urlHelper, SiteNode node)
    {
        if (node == null)
        {
            return string.Empty;
        }

        // The relative path may start with "~", which Content resolves against the application
        // base path.
        return urlHelper.Content(node.NodeToRelativePath());
    }

    /// <summary>
    /// Stitch parameters to url generated from node.
    /// Creates parameters of ?key=value&.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="node"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    public static string Action(this IUrlHelper urlHelper, SiteNode node, Dictionary<string, string> parameters)
    {
        if (node == null)
        {
            return string.Empty;
        }

        // An empty or null node gives an empty string before any query string is built.
        return urlHelper.Content(node.NodeToRelativePath(), parameters);
    }

    /// <summary>
    /// Media url from media file.
    /// Provides null protection.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="media"></param>
    /// <returns></returns>
    public static string Content(this IUrlHelper urlHelper, MediaEntity media)
    {
        if (media == null)
        {
            return string.Empty;
        }

        // The media helper resolves the file location from the request context; a null media
        // yields an empty string rather than a broken link.
        return urlHelper.Content(urlHelper.RequestContext().MediaHelper().FileInfo(media));
    }

    /// <summary>
    /// Content url for thumbnail representation of media.
    /// </summary>
    /// <param name="urlHelper"></param>
    /// <param name="media"></param>
    /// <param name="scaling"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static string Content(this IUrlHelper urlHelper, MediaEntity media, ThumbnailScaling scaling, int x, int y)
    {
        if (media == null)
        {
            return string.Empty;
        }

        return urlHelper.Content(urlHelper.RequestContext().MediaHelper().Thumbnail(media, scaling, x, y));
    }

    /// <summary>
    /// Content url from an article.
    /// Provides null protection.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="article"></param>
    /// <returns></returns>
    public static string Content(this IUrlHelper urlHelper, ArticleModel article)
    {
        if (article == null)
        {
            return string.Empty;
        }

        return urlHelper.Content(article.NodeToRelativePath());
    }

    /// <summary>
    /// Stitch parameters to generated virtual path.
    /// Creates parameters of ?key=value&
    /// </summary>
    /// <param name="url"></param>
    /// <param name="virtualPath"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    public static string Content(this IUrlHelper urlHelper, string virtualPath, Dictionary<string, string> parameters)
    {
        // The query string is only appended when the parameters produce text, so no trailing "?"
        // appears.
        string path = urlHelper.Content(virtualPath);
        string build = parameters.ToUrlQueryDataString();
        if (string.IsNullOrEmpty(build))
        {
            return path;
        }

        // For example "~/news" with page=2 becomes "/news?page=2" when the app runs at the root.
        return $"{path}?{build}";
    }

    /// <summary>
    /// Node to relative path (for display purpose).
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static string NodeToRelativePath(this SiteNode node)
    {
        if (node == null)
        {
            return null;
        }

        // route for action
        if (node.ContentType == eNodeContentType.Action)
        {
            return node.Url;
        }

        // user supplied with an url
        // do not prepend or allow any changes to path
        if (!string.IsNullOrEmpty(node.Url))
        {
            // A bare "~" is the site root; prepending would turn it into "~/~", and Content("~")
            // gives an empty link without a path base.
            if (node.Url == "~")
            {
                return "~/";
            }

            return PrependTilde(node.Url);
        }

        // link node and there is no url, this means the node title will provide the route (if possible)
        if (node.ContentType == eNodeContentType.Link && !string.IsNullOrEmpty(node.Title))
        {
            // The title is returned unchanged, without a tilde, and serves as the route.
            return node.Title;
        }

        if (!string.IsNullOrEmpty(node.Action))
        {
            // With an action set, the path is built from controller and action, e.g.
            // "~/Home/Index".
            return $"~/{node.Controller}/{node.Action}";
        }

        // Every node that matches no rule above links to the site root.
        return Root;
    }

    /// <summary>
    /// Article to relative path (for display purpose).
    /// </summary>
    /// <param name="article"></param>
    /// <returns></returns>
    public static string NodeToRelativePath(this ArticleModel article)
    {
        if (article == null)
        {
            return null;
        }

        // route for action
        if (article.ContentType == eNodeContentType.Action)
        {
            return article.Url;
        }

        // user supplied with an url
        // do not prepend or allow any changes to path
        if (!string.IsNullOrEmpty(article.Url))
        {
            if (article.Url == "~")
            {
                return "~/";
            }

            // Articles follow the same rules as nodes except the controller and action step, which
            // articles lack.
            return PrependTilde(article.Url);
        }

        // link node and there is no url, this means the node title will provide the route (if possible)
        if (article.ContentType == eNodeContentType.Link && !string.IsNullOrEmpty(article.Title))
        {
            return article.Title;
        }

        return Root;
    }

    /// <summary>
    /// Prepend the url with "~"
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string PrependTilde(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return Root;
        }

        // Paths that are already app-relative or rooted are left alone; only bare segments get
        // "~/", e.g. "about" becomes "~/about".
        if (path.StartsWith("~"))
        {
            return path;
        }

        if (path.StartsWith('/'))
        {
            return path;
        }

        return Root + path;
    }
}
