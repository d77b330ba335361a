/*
 * Collects stylesheet paths in the request's CSS container while a view renders, then writes them
 * out as link tags. Each link gets a version query built from the application's runtime hash. The
 * Register methods return null, so calling them in a Razor expression writes nothing to the page.
 * RenderStyleSheet has to run after all registrations for the request, because it reads the
 * container only at that moment.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Common;
using Microsoft.AspNetCore.Html;

namespace QuaraNo.Cms.Html
{
    public static class StyleSheetHtmlHelperExtensions
    {
        public static IRequiredAssetContainer CssContainer(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.GetService<CmsRequestContext>().CssContainer();
        }

        public static IRequiredAssetContainer CssContainer(this IHtmlHelper htmlHelper, CmsRequestContext requestContext)
        {
            return requestContext.CssContainer();
        }

        public static string RequiresCss(this IHtmlHelper htmlHelper, eClientScript script)
        {
            if (script == eClientScript.Form)
            {
                var resources = htmlHelper.GetService<CmsKnownScripts>();
            }
            return null;
        }

        public static string RegisterCss(this IHtmlHelper htmlHelper, string path, string normal, string minified)
        {
            // Joins the path and the minified file name with exactly one slash. Both "css" and
            // "css/" with "site.min.css" give "css/site.min.css".
            var append = path.EndsWith('/');

            return RegisterCss(htmlHelper, path + (append ? "" : "/") + minified);
        }

        public static string RegisterCss(this IHtmlHelper htmlHelper, string stylesheet)
        {
            // An empty or null name is ignored and nothing is added.
            if (string.IsNullOrEmpty(stylesheet))
            {
                return null;
            }

            var requestContext = htmlHelper.GetService<CmsRequestContext>();
            return htmlHelper.RegisterCss(requestContext, stylesheet);
        }

        public static string RegisterCss(this IHtmlHelper helper, CmsRequestContext requestContext, string stylesheet)
        {
            if (string.IsNullOrEmpty(stylesheet))
            {
                return null;
            }

            var container = requestContext.CssContainer();
            container.Add(stylesheet);
            return null;
        }

        /// <summary>
        /// Outputs every binding as link tags
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static IHtmlContent RenderStyleSheet(this IHtmlHelper htmlHelper, CmsRequestContext requestContext, IUrlHelper urlHelper)
        {
            var assets = requestContext.ApplicationInfo();
            var container = requestContext.CssContainer();

            // With nothing registered, no markup is produced.
            if (container.IsEmpty)
            {
                return null;
            }

            var ret = new StringBuilder();

            var runtimeHash = assets.RuntimeHash;

            foreach (var javaScript in container.List())
            {
                var script = javaScript;
                // The version is added before resolving, so "~/css/site.css" with runtime hash H
                // becomes urlHelper.Content("~/css/site.css?v=H"). When the hash changes, browsers
                // request a new copy of the file.
                ret.Append($"<link type=\"text/css\" rel=\"stylesheet\" href=\"{ urlHelper.Content(script + "?v=" + runtimeHash) }\" />").Append("\n");
            }

            return htmlHelper.Raw(ret.ToString());
        }
    }
}
