using Markdig.Renderers;
using Markdig.Renderers.Html;

namespace QuaraNo.Cms.MarkdownParser.Email
{
    /// <summary>
    /// Writes the address both as mailto target and visible text, HTML-escaped each time.
    /// </summary>
    public class EmailLinkRenderer : HtmlObjectRenderer<EmailLinkInline>
    {
        protected override void Write(HtmlRenderer renderer, EmailLinkInline obj)
        {
            renderer.Write("<a href=\"mailto:");
            renderer.WriteEscape(obj.Email);
            renderer.Write("\">");
            renderer.WriteEscape(obj.Email);
            renderer.Write("</a>");
        }
    }
}
