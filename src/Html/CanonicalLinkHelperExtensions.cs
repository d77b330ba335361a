/*
 * Works out a page's canonical URL and either records it or renders it as a link rel="canonical"
 * tag. SetCanonical resolves the URL once and stores it both in the Open Graph model's Url and in
 * ViewBag.Canonical, so the two always match. The object overload picks the typed overload by
 * runtime type. The string, SiteNode and ViewNodeModel overloads each ask IUrlHelper.Canonical and
 * build the tag from rel and href attributes. Every overload returns null when its input is
 * missing or the resolved URL is empty, so a view can render the result directly.
 */
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.OpenGraph;
using QuaraNo.Common.Extensions;
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public static class CanonicalLinkHelperExtensions
    {
        public static void SetCanonical(this IHtmlHelper htmlHelper, ViewNodeModel model, string virtualOrAbsoluteUrl)
        {
            var context = htmlHelper.RequestContext();
            var url = htmlHelper.UrlHelper();

            var graph = context.GetGraphModel(model);

            // ViewBag is dynamic, so assigning Canonical creates the entry without any declared
            // property.
            dynamic bag = htmlHelper.ViewBag; // Now we can set the canonical tag

            var canonical = url.Canonical(context, virtualOrAbsoluteUrl);

            // Setting the graph model here keeps the Open Graph URL equal to the canonical tag
            // value.
            graph.Url = canonical;
            bag.Canonical = canonical;
        }

        /// <summary>
        /// ViewNodeModel is tried before SiteNode; any other model type, like null, yields no tag.
        /// </summary>
        public static HtmlString CanonicalLink(this IHtmlHelper htmlHelper, object model)
        {
            if (model == null)
                return null;

            {
                var node = model as ViewNodeModel;
                if (node != null)
                    return htmlHelper.CanonicalLink(node);
            }

            {
                var node = model as SiteNode;
                if (node != null)
                    return htmlHelper.CanonicalLink(node);
            }

            return default(HtmlString);
        }

        public static HtmlString CanonicalLink(this IHtmlHelper htmlHelper, string virtualPath)
        {
            // A null or empty path skips URL resolution entirely; default(HtmlString) is null
            // because HtmlString is a class.
            if (!string.IsNullOrEmpty(virtualPath))
            {
                var context = htmlHelper.RequestContext();
                var urlHelper = htmlHelper.GetService<IUrlHelper>();

                string canonical = urlHelper.Canonical(context, virtualPath);

                // An empty resolved URL gives no tag rather than a link with an empty href.
                if (!string.IsNullOrEmpty(canonical))
                {
                    // AddOrReplace returns the dictionary, which allows the chain; the two entries
                    // become the tag's rel and href attributes.
                    var attrs = new Dictionary<string, string>().
                        AddOrReplace("rel", "canonical").
                        AddOrReplace("href", canonical);

                    return new HtmlString(SimpleXmlTagGenerator.Create("link", attrs));
                }
            }

            return default(HtmlString);
        }


        public static HtmlString CanonicalLink(this IHtmlHelper htmlHelper, SiteNode node)
        {
            if (node != null)
            {
                var context = htmlHelper.RequestContext();
                var urlHelper = htmlHelper.GetService<IUrlHelper>();

                // This uses the SiteNode overload of Canonical, so the node itself, not a path,
                // drives the URL.
                string canonical = urlHelper.Canonical(context, node);

                if (!string.IsNullOrEmpty(canonical))
                {
                    var attrs = new Dictionary<string, string>().
                        AddOrReplace("rel", "canonical").
                        AddOrReplace("href", canonical);

                    return new HtmlString(SimpleXmlTagGenerator.Create("link", attrs));
                }
            }

            return null;
        }

        public static HtmlString CanonicalLink(this IHtmlHelper htmlHelper, ViewNodeModel model)
        {
            if (model != null)
            {
                var context = htmlHelper.RequestContext();
                var urlHelper = htmlHelper.GetService<IUrlHelper>();

                // Same flow as the SiteNode overload, but the URL is resolved from the view model.
                string canonical = urlHelper.Canonical(context, model);

                if (!string.IsNullOrEmpty(canonical))
                {
                    var attrs = new Dictionary<string, string>().
                        AddOrReplace("rel", "canonical").
                        AddOrReplace("href", canonical);

                    return new HtmlString(SimpleXmlTagGenerator.Create("link", attrs));
                }
            }

            return null;
        }

    }
}
