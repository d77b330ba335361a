using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.Html
{
    /// <summary>
    /// Simple action links
    /// </summary>
    public static class ActionLinkExtensions
    {
        /// <summary>
        /// Creates an anchor line to a node inside the sitemap - public frontend
        /// </summary>
        /// <param name="helper">The helper.</param>
        /// <param name="node">The node.</param>
        /// <returns>HtmlString.</returns>
        public static HtmlString ActionLink(this IHtmlHelper helper, SiteNode node) {
            return ActionLink(helper, node, null, null);
        }

        /// <summary>
        /// Creates an anchor line to a node inside the sitemap - public frontend
        /// </summary>
        /// <param name="htmlHelper">The html helper.</param>
        /// <param name="node">The node.</param>
        /// <param name="title">The title.</param>
        /// <param name="cssClass">The css class.</param>
        /// <returns>HtmlString.</returns>
        public static HtmlString ActionLink(this IHtmlHelper htmlHelper, SiteNode node, string title, string cssClass = null) {
            // A null node renders nothing.
            if (node == null)
                return null;
            CmsRequestContext requestContext = htmlHelper.GetService<CmsRequestContext>();
            Dictionary<string, string> htmlAttributes = new Dictionary<string, string>();
            switch (node.ContentType) {
                case eNodeContentType.Link:
                    // Link nodes use only the menu title; other types prefer Title and fall back
                    // to TitleMenu.
                    title = title ?? node.TitleMenu;
                    break;
                default:
                    title = title ?? node.Title ?? node.TitleMenu;
                    break;
            }
            htmlAttributes.Add("href", htmlHelper.UrlHelper().Action(node));
            // A null title is still added as an attribute.
            htmlAttributes.Add("title", title);
            if (!string.IsNullOrEmpty(cssClass)) {
                htmlAttributes.Add("class", cssClass);
            }
            // The title doubles as the visible link text.
            return new HtmlString(SimpleXmlTagGenerator.Create("a", htmlAttributes, title));
        }
    }
}
