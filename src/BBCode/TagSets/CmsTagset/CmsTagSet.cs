/*
 * Extends the default BBCode tags so that img and media name files of the current node, node names
 * a page to link to, and gallery renders a gallery. Each handler appends HTML to the result
 * builder. File names are matched against the BBCodeCmsContext's media list, trimmed and ignoring
 * case, with the first match used. When the context is not a BBCodeCmsContext, or a name or node
 * does not resolve, the handlers fall back to plain output. An img falls back to the
 * context-resolved content, a media tag to encoded text, a node tag to its content, and gallery
 * writes nothing.
 */
using System.IO;
using System.Text;
using QuaraNo.Cms.BBCode.Extensions;
using QuaraNo.Cms.BBCode.TagSets.CmsTagset;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.MarkdownParser;
using QuaraNo.Cms.MarkdownParser.Gallery;
using QuaraNo.Cms.Media;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Imaging;

namespace QuaraNo.Cms.BBCode
{
    /// <summary>
    /// The "cms" set: the default tags, with img and media resolved to the files of the context's
    /// node, node links and the node's gallery. Needs a BBCodeCmsContext.
    /// </summary>
    public class CmsTagSet : DefaultTagSet
    {
        /// <summary>
        /// Counter for distinct gallery rel values, incremented with Interlocked.
        /// </summary>
        public static int UniqueGalleryId;

        /// <summary>
        /// These are the named parameters the parameterised img variant accepts. Width, height and
        /// scaling choose a thumbnail and are removed afterwards; the rest become attributes of the
        /// img element.
        /// </summary>
        private static readonly string[] ImageParameters = ["alt", "title", "width", "height", "scaling", "class", "style"];

        /// <summary>
        /// The inherited img definition is removed first, so only the two variants below handle
        /// img.
        /// </summary>
        public CmsTagSet()
        {
            // [img]photo.jpg[/img], [img width=200 height=100 scaling=crop alt=..]photo.jpg[/img]
            Remove("img");
            Tags.Add(new BBTag("img", eBBTagContent.Literal, eBBTagParameters.None, ImageTag) { IsBlock = false });
            // The same tag is registered twice, without parameters and with several named ones, so
            // both [img]x[/img] and [img width=200]x[/img] are accepted.
            Tags.Add(new BBTag("img", eBBTagContent.Literal, eBBTagParameters.Multiple, ImageParameters, ImageTag) { IsBlock = false });
            // [media]file.pdf[/media], [media=Title]file.pdf[/media]: a link to the node's file
            Tags.Add(new BBTag("media", eBBTagContent.Literal, eBBTagParameters.None, MediaTag) { IsBlock = false });
            // The single parameter of [media=Title] becomes the link title and text.
            Tags.Add(new BBTag("media", eBBTagContent.Literal, eBBTagParameters.Single, MediaTag) { IsBlock = false });
            // [node=12]text[/node] or [node=label]text[/node]
            Tags.Add(new BBTag("node", eBBTagContent.Embed, eBBTagParameters.Single, NodeTag) { IsBlock = false });
            // [gallery]{json GalleryModel}[/gallery]
            Tags.Add(new BBTag("gallery", eBBTagContent.Literal, eBBTagParameters.None, GalleryTag).RemoveTrailingLineFeed(true));
        }

        /// <summary>
        /// Returns null when the context is not a BBCodeCmsContext or has no media list. Otherwise
        /// it returns the first file whose Filename equals the trimmed content, ignoring case.
        /// </summary>
        protected static MediaFile FindMedia(BBCodeContext context, string filename) =>
            (context as BBCodeCmsContext)?.GetMedia()?.FirstOrDefault(m => string.Equals(m.Filename, filename?.Trim(), StringComparison.OrdinalIgnoreCase));

        public static void ImageTag(BBTag tag, string args, string content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, Dictionary<string, string> parameters)
        {
            var cms = context as BBCodeCmsContext;
            var media = FindMedia(context, content);
            // When parameters is not null, attributes is that same dictionary, so the removals
            // below also change the caller's parameters.
            var attributes = parameters ?? [];
            int? width = QuaraNo.Common.ConvertValue.To<int?>(attributes.GetValueOrDefault("width"));
            int? height = QuaraNo.Common.ConvertValue.To<int?>(attributes.GetValueOrDefault("height"));
            // The scaling type only takes effect on the thumbnail path; when it is absent there,
            // Fit is used.
            var scaling = QuaraNo.Common.ConvertValue.To<ThumbnailScaling?>(attributes.GetValueOrDefault("scaling"));
            attributes.Remove("width"); attributes.Remove("height"); attributes.Remove("scaling");

            string src;
            // A thumbnail is made only for a MediaEntity, with a request context, and with at
            // least one dimension. For example, [img width=200]photo.jpg[/img] matching such an
            // entity gives a 200-wide thumbnail with Fit scaling. Without a dimension the full
            // file URL is used.
            if (media is MediaEntity entity && cms?.RequestContext != null && (width.HasValue || height.HasValue))
            {
                var mediaHelper = cms.RequestContext.MediaHelper();
                src = cms.ResolveUrl(mediaHelper.CreateThumbnail(mediaHelper.FileInfo(entity), null, scaling ?? ThumbnailScaling.Fit, entity.ThumbnailGravity, width, height, null));
            }
            else if (media != null)
                src = cms.ResolveUrl(media);
            else
                src = context.ResolveUrl(content);

            attributes["src"] = src;
            // The fallback text is the media title, or else the file name part of content, such as
            // "photo.jpg" for "img/photo.jpg".
            attributes.NormalizeAltTitle(media?.Title ?? Path.GetFileName(content));
            result.Append(SimpleXmlTagGenerator.Create("img", attributes));
        }

        public static void MediaTag(BBTag tag, string args, string content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, Dictionary<string, string> parameters)
        {
            var media = FindMedia(context, content);
            // The title comes from the tag argument first, then the media title, then the raw
            // content.
            var title = args ?? media?.Title ?? content;
            if (media == null)
            {
                // An unknown file becomes encoded text, with no link.
                result.AppendEncoded(title);
                return;
            }
            // This cast holds because a found media item implies a BBCodeCmsContext.
            result.Append(SimpleXmlTagGenerator.Create("a", new Dictionary<string, string> { { "href", ((BBCodeCmsContext)context).ResolveUrl(media) }, { "title", title } }, new StringBuilder().AppendEncoded(title).ToString()));
        }

        public static void NodeTag(BBTag tag, string args, string content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, Dictionary<string, string> parameters)
        {
            var cms = context as BBCodeCmsContext;
            var structure = cms?.RequestContext?.SiteStructure();
            var node = structure == null || string.IsNullOrEmpty(args) ? null
                : uint.TryParse(args, out var id) ? structure.NodeById(id) : structure.NodeByLabel(args);
            if (node == null)
            {
                result.Append(content);
                return;
            }
            result.Append(SimpleXmlTagGenerator.Create("a", new Dictionary<string, string> { { "href", cms.ResolveUrl(node) } }, content));
        }

        public static void GalleryTag(BBTag tag, string args, string content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, Dictionary<string, string> parameters)
        {
            if (context is not BBCodeCmsContext cms || cms.RequestContext == null)
                return;
            var galleryContext = new MarkdigHelperContext { HtmlHelper = cms.HtmlHelper, requestContext = cms.RequestContext, fkNode = cms.FkNode };
            // Empty or whitespace content is passed as "{}", an empty JSON object, to the
            // renderer.
            result.Append(new GalleryObjectRenderer().RenderGallery(galleryContext, string.IsNullOrWhiteSpace(content) ? "{}" : content));
        }
    }
}
