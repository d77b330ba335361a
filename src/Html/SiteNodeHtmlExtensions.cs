/*
 * Renders anchor links with an icon for site nodes, and nested list markup for a node tree. The
 * LinkWithIcon overloads either pass the node straight through, check authorization first, or look
 * the node up by label. All of them end in NodeLinkWithIcon, which returns null for a missing node
 * and otherwise formats the anchor. The authorized overloads also return null when the check
 * fails, so a view writes nothing in that case.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Html
{
    public static class SiteNodeHtmlExtensions
    {
        public static HtmlString LinkWithIcon(this IHtmlHelper htmlHelper, SiteNode node)
        {
            return htmlHelper.NodeLinkWithIcon(node);
        }

        public static HtmlString LinkWithIcon(this IHtmlHelper htmlHelper, SiteNode node, CmsAuthorizationModel authorization)
        {
            if (htmlHelper.RequestContext().IsAuthorized(authorization))
            {
                return htmlHelper.NodeLinkWithIcon(node);
            }
            return null;
        }

        public static HtmlString LinkWithIcon(this IHtmlHelper htmlHelper, SiteNode node, CmsAuthorizationRoles role)
        {
            if (htmlHelper.RequestContext().IsAuthorized(role))
            {
                return htmlHelper.NodeLinkWithIcon(node);
            }
            return null;
        }

        public static HtmlString LinkWithIcon(this IHtmlHelper htmlHelper, string label)
        {
            return htmlHelper.NodeLinkWithIcon(htmlHelper.RequestContext().SiteStructure().NodeByLabel(label));
        }

        public static HtmlString NodeLinkWithIcon(this IHtmlHelper htmlHelper, SiteNode node)
        {
            var url = "~";

            // A null node, for example from a label lookup, produces null and no markup.
            if (node == null)
            {
                return null;
            }

            url = htmlHelper.UrlHelper().Action(node);

            // The link text falls back to the menu title when Title is null.
            return htmlHelper.NodeLinkWithIcon(url, node.Title ?? node.TitleMenu, node.Icon);
        }

        public static HtmlString NodeLinkWithIcon(this IHtmlHelper htmlHelper, string url, string title, int? icon)
        {
            // The encoded title {3} fills both the title attribute and the span text. The icon
            // class comes from CmsIconContainer, and eMenuIcons.app is used when the node has no
            // icon.
            var link = "<a href=\"{0}\" title=\"{3}\"><i class=\"{1}\"></i><span>{3}</span></a>";
            return new HtmlString(string.Format(link,
                                                    htmlHelper.Encode(url),
                                                    Html.ServiceHtmlHelperExtensions.GetService<CmsIconContainer>(htmlHelper).GetClassName(icon ?? (int)eMenuIcons.app),
                                                    title,
                                                    htmlHelper.Encode(title)
                                                    ));
        }

        /// <summary>
        /// Recurses through the tree, writing each node's encoded menu title without a link. A
        /// nested ul is added only when Children is non-empty. For example, a root with two leaves
        /// gives
        /// "&lt;li&gt;Root&lt;ul&gt;&lt;li&gt;A&lt;/li&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ul&gt;&lt;/li&gt;".
        /// </summary>
        public static string RenderList(this IHtmlHelper helper, SiteNode node)
        {
            var ret = new System.Text.StringBuilder();
            ret.Append("<li>")
                    .Append(helper.Encode(node.TitleMenu))
                    ;

            if (node.Children?.Count > 0)
            {
                ret.Append("<ul>");

                foreach (var child in node.Children)
                {
                    ret.Append(helper.RenderList(child));
                }

                ret.Append("</ul>");
            }

            ret.Append("</li>");
            return ret.ToString();
        }
    }
}
