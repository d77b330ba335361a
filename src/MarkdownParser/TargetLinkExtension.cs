/*
 * Marks links with absolute URLs with target=new and rel=noopener. It hooks a try-writer into
 * Markdig's standard link renderer, and the builder stage adds nothing.
 */
using Markdig;
using Markdig.Helpers;
using Markdig.Renderers;
using Markdig.Renderers.Html;
using Markdig.Renderers.Html.Inlines;
using Markdig.Syntax.Inlines;

namespace QuaraNo.Cms.MarkdownParser
{
    public class TargetLinkExtension : IMarkdownExtension
    {
        public void Setup(MarkdownPipelineBuilder pipeline)
        {
        }

        public void Setup(MarkdownPipeline pipeline, IMarkdownRenderer renderer)
        {
            if (renderer is HtmlRenderer htmlRenderer)
            {
                var inlineRenderer = htmlRenderer.ObjectRenderers.FindExact<LinkInlineRenderer>();
                if (inlineRenderer != null)
                {
                    // Avoid registering the writer twice
                    inlineRenderer.TryWriters.Remove(this.TryLinkInlineRenderer);
                    // Removing first leaves this writer registered once even if Setup runs on the
                    // same renderer again.
                    inlineRenderer.TryWriters.Add(this.TryLinkInlineRenderer);
                }
            }
        }

        private bool TryLinkInlineRenderer(HtmlRenderer renderer, LinkInline linkInline)
        {
            // Check if link url
            if (linkInline.Url == null || !Uri.TryCreate(linkInline.Url, UriKind.RelativeOrAbsolute, out var uri) || !uri.IsAbsoluteUri)
                return false;

            // Use custom behaviour
            this.RenderTargetAttribute(uri, renderer, linkInline);
            // Returning false lets the standard writer render the link as usual, now with the
            // added attributes. Null or relative URLs return earlier, unchanged.
            return false;
        }

        private void RenderTargetAttribute(Uri uri, HtmlRenderer renderer, LinkInline linkInline)
        {
            // Replaces the link's whole attribute set with exactly these two entries.
            linkInline.SetAttributes(new HtmlAttributes()
            {
                Properties =
                [
                    new("target", "new"),
                    new("rel", "noopener")
                ]
            });
        }
    }
}
