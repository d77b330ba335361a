/*
 * Builds breadcrumb trails. GetParentListCustomHome collects a node's published ancestors of
 * page-like content types, ordered from the top down, and makes sure the given home node leads the
 * list. Breadcrumbs renders such a list as an HTML unordered list with one link per node, and
 * HTML-encodes each node's URL and menu title.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text;
using System.Text.Encodings.Web;
using QuaraNo.Cms.Html;
using Microsoft.AspNetCore.Html;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes
{
    public static class BreadcrumbsExtensions
    {
        public static List<SiteNode> GetParentListCustomHome(this SiteNode node, SiteNode homeNode)
        {
            SiteNode parent = node;
            List<SiteNode> validNodes = new List<SiteNode>();

            // Starts at the node's parent, so the node itself is never part of the trail. The walk
            // stops when an ancestor that was already collected appears again, which ends it on a
            // cycle through a collected node.
            while ((parent = parent?.Parent) != null)
            {
                if (validNodes.Contains(parent))
                {
                    break;
                }


                // Unpublished ancestors and other content types are skipped, but the walk goes on
                // above them.
                if (parent.State == eNodeState.Publish)
                    switch (parent.ContentType.Value)
                    {
                        case eNodeContentType.CmsPage:
                        case eNodeContentType.List:
                        case eNodeContentType.HtmlPage:
                        case eNodeContentType.Link:
                        case eNodeContentType.Action:
                            // Inserting at the front turns the upward walk into top-down order.
                            // For example, parent B under A gives [A, B].
                            validNodes.Insert(0, parent);
                            break;
                    }
            }

            // The home node is put first only if the walk did not already collect it.
            if (!validNodes.Contains(homeNode))
            {
                validNodes.Insert(0, homeNode);
            }

            return validNodes;
        }

        public static HtmlString Breadcrumbs(this IHtmlHelper helper, List<SiteNode> nodes)
        {
            // An empty list renders as null rather than as an empty list element.
            if (nodes.IsEmpty())
                return null;

            StringBuilder sb = new();

            var baseUrl = helper.RequestContext().UrlHelper();

            sb.Append("<ul class=\"breadcrumbs\">");

            foreach (SiteNode node in nodes)
            {
                string title = node.ContentType switch
                {
                    eNodeContentType.Link => node.TitleMenu,
                    _ => node.TitleMenu,
                };

                string encodedHref = HtmlEncoder.Default.Encode(baseUrl.Action(node) ?? string.Empty);
                string encodedTitle = HtmlEncoder.Default.Encode(title ?? string.Empty);

                sb.Append($"<li><a href=\"{encodedHref}\" title=\"{encodedTitle}\">{encodedTitle}</a></li>"); 
            }

            sb.Append("</ul>");

            return new (sb.ToString());
        }
    }
}
