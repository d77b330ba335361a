/*
 * Writes a PartialBlock by rendering an MVC partial view. The view path is the text between
 * <partial> and </partial> in the block's lines. The block's CmsContext, bound before rendering,
 * supplies the HtmlHelper and the model passed to the view.
 */
using Markdig.Renderers;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using QuaraNo.Cms.Extensions;

namespace QuaraNo.Cms.MarkdownParser.PartialView
{
    public class PartialObjectRenderer : HtmlObjectRenderer<PartialBlock>
    {
        public const string Tagname = "partial";

        protected override void Write(HtmlRenderer renderer, PartialBlock obj)
        {
            string content = obj.Lines.ToString();
            // E.g. <partial>Shared/_Contact</partial> yields Shared/_Contact. A missing start or
            // end tag yields null.
            string? viewpath = ExtractContentBetweenTags(content, PartialObjectRenderer.Tagname);

            var render = this.RenderPartial(obj.CmsContext, viewpath);
            if (render != null)
                renderer.Write(render);
        }

        /// <summary>
        /// Extracts the content between tags.
        /// </summary>
        /// <param name="html">The HTML.</param>
        /// <param name="tagName">Name of the tag.</param>
        /// <returns></returns>
        public virtual string? ExtractContentBetweenTags(string html, string tagName)
        {
            var startTag = "<" + tagName + ">";

            // Find start
            int startPos = html.IndexOf(startTag, StringComparison.InvariantCultureIgnoreCase);
            if (startPos < 0)
                return null;

            // Moves past the start tag: for partial, 7 + 2 = 9 characters. The end tag is then
            // searched only after this point.
            startPos += tagName.Length + 2; // 2 characters accounting for tagname <> (</> 3 for end tag).

            // Find end after start
            int endPos = html.IndexOf("</" + tagName + ">", startPos, StringComparison.InvariantCultureIgnoreCase);
            if (endPos < 0)
                return null;

            return html[startPos..endPos];
        }

        public virtual string? RenderPartial(MarkdigHelperContext context, string? partialViewPath)
        {
            var htmlHelper = context?.HtmlHelper;

            // An empty path writes a visible HTML comment. Without an HtmlHelper nothing is
            // written at all.
            if (string.IsNullOrEmpty(partialViewPath)) return "<!-- partial viewpath is empty -->";
            if (htmlHelper == null) return null; // A partial can only be rendered within a view
            htmlHelper.ViewData.Remove("context");
            // The old entry is removed first because adding an existing key to ViewData throws.
            // The partial can then read the context under the name context.
            htmlHelper.ViewData.Add("context", context);

            return htmlHelper.PartialAsString(partialViewPath, context.Model);
        }
    }
}
