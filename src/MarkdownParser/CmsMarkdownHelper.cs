using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Html;

namespace QuaraNo.Cms.MarkdownParser
{
    /// <summary>
    /// View entry point: builds the conversion context from view data and converts the text.
    /// </summary>
    public class CmsMarkdownHelper
    {
        /// <summary>
        /// View data keys for the default image size, used when a markdown image gives none.
        /// </summary>
        public const string ViewDataMarkdownDefaultImageWidth = "markdown_defaults_image_width";
        public const string ViewDataMarkdownDefaultImageheight = "markdown_defaults_image_height";

        /// <summary>
        /// Parses the markdown text to HTML.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="requestHelper">The request helper.</param>
        /// <param name="model">The model.</param>
        /// <param name="text">The text.</param>
        /// <param name="fkNode">The fk node.</param>
        /// <returns></returns>
        public string Parse(IHtmlHelper htmlHelper, CmsRequestContext requestHelper, object model, string? text, uint? fkNode)
        {
            // A new helper is created per call, and ToHtml builds a fresh pipeline each time
            // anyway.
            CmsMarkdigHelper markdown = new CmsMarkdigHelper();

            MarkdigHelperContext context = new MarkdigHelperContext
            {
                HtmlHelper = htmlHelper,
                requestContext = requestHelper,
                Model = model,
                DefaultImageWidth = htmlHelper?.ViewData?.GetOrDefault<int?>(ViewDataMarkdownDefaultImageWidth),
                DefaultImageHeight = htmlHelper?.ViewData?.GetOrDefault<int?>(ViewDataMarkdownDefaultImageheight),
                fkNode = fkNode
            };

            // Null text becomes an empty span and yields an empty string.
            return markdown.ToHtml(text, context);
        }
    }
}
