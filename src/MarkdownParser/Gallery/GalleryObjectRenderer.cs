/*
 * Renders a GalleryBlock as an HTML image gallery. The block's text is searched for JSON between
 * <gallery> tags, and that JSON is deserialized into GalleryModel settings. Each usable file of
 * the block's node then becomes a list item: a link to a large image wrapping a thumbnail. When at
 * least one item exists and an HtmlHelper is available, the list is emitted with a script that
 * binds Fancybox to its links, and the Fancybox scripts are requested from the helper. Otherwise
 * only an empty wrapper div is written. A shared counter gives each gallery its own rel value.
 */
using Markdig.Renderers;
using Markdig.Renderers.Html;
using Markdig;
using Markdig.Syntax;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Web;
using Microsoft.AspNetCore.Http;
using QuaraNo.Cms.BBCode;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.MarkdownParser.Gallery
{
    public class GalleryObjectRenderer : HtmlObjectRenderer<GalleryBlock>
    {
        protected override void Write(HtmlRenderer renderer, GalleryBlock obj)
        {
            renderer.Write($"<div class='gallery'>");

            // Get the inline code block
            string content = obj.Lines.ToString();
            // When either tag is missing, json is null, so RenderGallery returns null and the div
            // stays empty.
            string json    = ExtractContentBetweenTags(content, "gallery");
            renderer.Write(RenderGallery(obj.CmsContext, json) ?? string.Empty);
            renderer.Write($"</div>");
        }
        

        /// <summary>
        /// Only the first opening tag and the first closing tag after it are used; tag matching is
        /// case-insensitive, as the block parser's.
        /// </summary>
        public virtual string ExtractContentBetweenTags(string html, string tagName)
        {
            // Build the opening and closing tags dynamically based on the tagName parameter
            string openTag  = "<" + tagName + ">";
            string closeTag = "</" + tagName + ">";

            // Find the starting position of the content after the opening tag
            int startPos = html.IndexOf(openTag, StringComparison.OrdinalIgnoreCase);
            if (startPos < 0)
                return null; // Opening tag not found

            // For tagName "gallery", this skips 7 + 2 = 9 characters, the exact length of
            // "<gallery>".
            startPos += tagName.Length + 2; // Skip past the length of the opening tag

            // Find the ending position of the content, just before the closing tag
            int endPos = html.IndexOf(closeTag, startPos, StringComparison.OrdinalIgnoreCase);
            if (endPos < 0)
                return null; // Closing tag not found

            // Extract and return the content between the tags
            return html.Substring(startPos, endPos - startPos);
        }

        public virtual string RenderGallery(MarkdigHelperContext context, string json)
        {
            // Missing, empty or "null" JSON yields no settings, and nothing is rendered.
            GalleryModel settings = json == null ? null : JsonConvert.DeserializeObject<GalleryModel>(json);
            if(settings == null)
                return null;

            if (context?.fkNode == null)
                return null; // Gallery can only be rendered within a node context

            // Files come from the node named by fkNode in the request's site structure, not from
            // the block's own text.
            List<NodeFileModel> nodeFiles = context.requestContext.SiteStructure().NodeById(context.fkNode.Value).Files;

            if (nodeFiles.IsEmpty())
                return null;

            StringBuilder galleryItems = new StringBuilder();
            // Every thumbnail and large image is requested as JPEG.
            FileType      fileType     = Image.Jpg;
            int           galleryCount = 0;
            // Interlocked.Increment on the shared static counter gives distinct values, such as
            // "gallery1" and then "gallery2", even when renders run concurrently. This keeps each
            // gallery's links grouped under their own rel.
            string galleryRel = "gallery" + Interlocked.Increment(ref CmsTagSet.UniqueGalleryId);
            
            CmsRequestContext  cmsContext = context.requestContext;
            IUrlHelper         urlHelper  = context.requestContext.UrlHelper();
            MediaHelper        mediaHelper = cmsContext.MediaHelper();

            // Generate gallery items
            foreach (NodeFileModel nodeFile in nodeFiles.Where(m => (m.Failed ?? 0) == 0 && m.Hidden != true))
            {
                // File info is resolved once and stored on the model. Files whose info still
                // cannot be resolved are skipped.
                nodeFile.File ??= mediaHelper.FileInfo(nodeFile);
                
                if(nodeFile.File == null)
                    continue;

                string thumbnail = null;
                string imageFile = null;
                GalleryModel.GalleryImageModel preview = settings?.Preview;
                // The preview defaults to a 100 by 100 crop when the settings give no preview
                // values.
                thumbnail = urlHelper.Content(mediaHelper.Thumbnail(nodeFile, fileType, preview?.Scaling ?? ThumbnailScaling.Crop, preview?.Width ?? 100, preview?.Height ?? 100));

                // The large image is requested only after a non-empty thumbnail URL; its defaults
                // are no scaling at 800 by 800.
                if (!string.IsNullOrEmpty(thumbnail))
                {
                    GalleryModel.GalleryImageModel image = settings?.Image;
                    imageFile = urlHelper.Content(mediaHelper.Thumbnail(nodeFile, fileType, image?.Scaling ?? ThumbnailScaling.None, image?.Width ?? 800, image?.Height ?? 800));
                }

                // An item is emitted, and counted, only when both URLs are non-empty, so
                // galleryCount equals the number of list items.
                if (!string.IsNullOrEmpty(imageFile) && !string.IsNullOrEmpty(thumbnail))
                {
                    // The title falls back from Title to Description to Filename, and it is used
                    // for the link title and for the image's title and alt.
                    string title = nodeFile.Title ?? nodeFile.Description ?? nodeFile.Filename;

                    Dictionary<string, string> empty = new Dictionary<string, string>()
                    {
                        { "src", urlHelper.Content(thumbnail) },
                        { "title", title },
                        { "alt", title }
                    }; 
                    
                    Dictionary<string, string> attributes = new Dictionary<string, string>()
                    {
                        { "title", title },
                        { "href", urlHelper.Content(imageFile) },
                        { "rel", galleryRel }
                    };

                    // Each item nests as li containing a, which contains img. The a tag carries
                    // the large image href and the shared rel.
                    galleryItems.Append(SimpleXmlTagGenerator.Create("li", SimpleXmlTagGenerator.Create("a",
                        attributes,
                        SimpleXmlTagGenerator.Create("img", empty), indent: true, trailingLineBreak: true), indent: true,
                        trailingLineBreak: true));

                    galleryCount++;
                }
            }

            // With no items, or with no HtmlHelper, null is returned and no scripts are requested.
            if (galleryCount > 0)
            {
                IHtmlHelper htmlHelper = context.HtmlHelper;
                if (htmlHelper != null)
                {
                    htmlHelper.RequiresScript(eClientScript.Fancybox);
                    htmlHelper.RequiresScript(eClientScript.FancyboxThumbs);
                    htmlHelper.RequiresScript(eClientScript.FancyboxMousewheel);

                    string tmp;
                    Dictionary<string, string> propList = new Dictionary<string, string>();
                    if (!string.IsNullOrEmpty(tmp = settings?.Id))
                        propList.Add("id", tmp);

                    // The class always starts with "gallery"; for example, Class "wide" gives
                    // "gallery wide".
                    if (!string.IsNullOrEmpty(tmp = settings?.Class))
                        propList.Add("class", $"gallery {tmp}");
                    else
                        propList.Add("class", "gallery");

                    // For Columns 3, the value "gallery-columns-3" is passed to AddOrConcat under
                    // the class key.
                    if (settings.Columns.HasValue)
                        propList.AddOrConcat("class", $"gallery-columns-{settings?.Columns}");

                    StringBuilder html = new StringBuilder();
                    
                    html.Append(SimpleXmlTagGenerator.Create("ul", propList, galleryItems.ToString(), indent: true, trailingLineBreak: true));
                    // The jQuery selector is "#" plus the Id when Id is non-null, and "ul.gallery"
                    // otherwise. It is JavaScript-string-encoded because it sits inside single
                    // quotes. The braces are doubled because AppendFormat treats single braces as
                    // placeholders.
                    html.AppendFormat(@"<script>$(function() {{ $('{0} a').fancybox({{ 'openEffect': 'none', 'closeEffect': 'none', 'helpers'	: {{ 'title': {{ 'type': 'outside' }}, 'thumbs': {{ 'width': 50, 'height': 50 }}}} }}); }});</script>", HttpUtility.JavaScriptStringEncode(settings.Id != null ? "#" + settings.Id : "ul.gallery"));

                    return html.ToString();
                }
            }

            return null;
        }
    }
}
