/*
 * Converts CMS markdown into HTML. It builds a Markdig pipeline from the discovered extension
 * types, wraps bare email addresses, and parses the text. It then rewrites every link and image
 * URL against the request context, binds that context onto the custom blocks, and renders. A
 * MarkdigHelperContext is shared state for one call: its request context resolves paths, node
 * labels and media files, and its Media list caches the node's media for every link. Each method
 * is virtual, so a subclass can replace any single step.
 */
using System.Text.RegularExpressions;
using Markdig;
using Markdig.Renderers.Html;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Validation;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Extensions;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.Nodes;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.MarkdownParser
{
    public class CmsMarkdigHelper
    {
        /// <summary>
        /// Filled by the first CreateMarkdownPipeline call. The field is static, so the type scan
        /// runs once per process and all instances share the result.
        /// </summary>
        private static List<Type> _markdownExtensions;

        public virtual bool SetTargetAbsoluteUrls { get; set; } = true;

        /// <summary>
        /// Creates the markdown pipeline.
        /// </summary>
        /// <returns></returns>
        public virtual MarkdownPipeline CreateMarkdownPipeline()
        {
            if (_markdownExtensions == null)
                _markdownExtensions = TypeResolveHelper.ResolveAssignableFrom<ICmsMarkdownExtension>();

            var pipelineBuilder = new MarkdownPipelineBuilder();

            // Only discovered types that also implement IMarkdownExtension are added. Each is a
            // fresh instance made through a parameterless constructor.
            foreach (Type extensionType in _markdownExtensions.Where(t => t.HasInterface(typeof(IMarkdownExtension))))
                pipelineBuilder.Extensions.Add((IMarkdownExtension)Activator.CreateInstance(extensionType));

            // Absolute links get target="new" only while SetTargetAbsoluteUrls is on.
            return (SetTargetAbsoluteUrls ? pipelineBuilder.UseTargetLinkExtension() : pipelineBuilder).UseAdvancedExtensions().Build();
        }

        /// <summary>
        /// Converts to HTML.
        /// </summary>
        /// <param name="markdownText">The markdown text.</param>
        /// <returns></returns>
        public virtual string ToHtml(string markdownText)
        {
            return ToHtml(markdownText, null);
        }

        /// <summary>
        /// Converts to HTML.
        /// </summary>
        /// <param name="markdownText">The markdown text.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public virtual string ToHtml(string markdownText, MarkdigHelperContext context)
        {
            // The same pipeline both parses and renders. The renderers that extensions add in
            // Setup must meet the block types their parsers produced.
            MarkdownPipeline pipeline = CreateMarkdownPipeline();
            // Bare addresses are wrapped in angle brackets first, so CommonMark parses them as
            // email autolinks instead of plain text.
            MarkdownDocument document = Markdig.Markdown.Parse(PrependMailto(markdownText.AsSpan()), pipeline);

            // Parse link labels
            DescendantsRecursive<LinkInline>(document, (LinkInline? link) =>
            {
                // Image link
                if (link!.IsImage)
                {
                    // Images are resolved through OnQualifyUrl together with their attribute list,
                    // so size attributes can select a thumbnail. Their title is left alone.
                    OnPrepareImageLink(context, link);
                    return;
                }

                OnPrepareLink(context, link);

                // A link without a title takes the text of its first literal, e.g.
                // [Contact](contact) gets the title Contact.
                if (string.IsNullOrEmpty(link.Title))
                    link.Title = link.Descendants<LiteralInline>()?.FirstOrDefault()?.ToString();
            });

            // Bind cms context
            DescendantsRecursive<CmsMarkdigBlockContext>(document, (CmsMarkdigBlockContext block) => { block.CmsContext = context; });

            // The context must be bound before rendering, because renderers such as
            // PartialObjectRenderer read CmsContext while writing.
            return Markdig.Markdown.ToHtml(document, pipeline);
        }

        /// <summary>
        /// Calls action on parent when it is a T, then walks into container blocks and container
        /// inlines through their descendants. Leaf nodes end the walk.
        /// </summary>
        protected virtual void DescendantsRecursive<T>(MarkdownObject parent, Action<T> action)
            where T : MarkdownObject
        {
            if (parent is T && action != null)
                action.Invoke((T)parent);

            if (parent is ContainerBlock or ContainerInline)
                foreach (MarkdownObject child in parent.Descendants())
                    DescendantsRecursive<T>(child, action);
        }

        /// <summary>
        /// Called when [prepare image link].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="link">The link.</param>
        public virtual void OnPrepareImageLink(MarkdigHelperContext context, LinkInline link)
        {
            // GetAttributes attaches an attribute set if the link has none. An existing Properties
            // list is passed by reference, so width and height popped by OnQualifyUrl are dropped
            // from the rendered img tag.
            List<KeyValuePair<string, string>> properties = link.GetAttributes().Properties ?? [];
            // Decoding first lets an escaped name such as my%20photo.jpg match a media file named
            // my photo.jpg.
            link.Url = OnQualifyUrl(context, System.Web.HttpUtility.UrlDecode(link.Url), true, properties);
        }

        /// <summary>
        /// Called when [prepare link].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="link">The link.</param>
        public virtual void OnPrepareLink(MarkdigHelperContext context, LinkInline link)
        {
            // The first matching rule wins: a ~ or / path, then a site node label, then a media
            // filename. Anything else keeps its URL. Without a request context, paths stay as
            // written and no node is found.
            string linkAddress = link.Url;
            var urlHelper = context?.requestContext?.UrlHelper();

            // Internal absolute link
            if (linkAddress.StartsWith("~"))
            {
                link.Url = urlHelper?.Content(linkAddress) ?? linkAddress;
                return;
            }
            if (linkAddress.StartsWith("/"))
            {
                link.Url = urlHelper?.Content(linkAddress) ?? linkAddress;
                return;
            }

            // Internal node link
            SiteNode? siteNode = context?.requestContext?.SiteStructure().NodeByLabel(linkAddress);
            // For example, [Team](about-team) becomes the action URL of the node labelled
            // about-team.
            if (siteNode != null)
            {
                link.Url = urlHelper?.Action(siteNode) ?? linkAddress;
                return;
            }

            // Media file
            MediaEntity? media = FindMediaFile(context, linkAddress);
            // The link points to a copy of the file created by MediaHelper, qualified as a
            // non-image.
            if (media != null)
            {
                linkAddress = urlHelper?.Content(context.requestContext.MediaHelper().FileInfo(media).CreateCopy());
                link.Url = OnQualifyUrl(context, linkAddress, false);
                return;
            }

            // External url
            if (UriProtocol.IsMatch(linkAddress) || linkAddress.StartsWith("mailto:"))
            {
                bool setTarget = SetTargetAbsoluteUrls;
            }
        }

        /// <summary>
        /// Prepends mailto.
        /// </summary>
        /// <param name="markdown">The markdown.</param>
        /// <returns></returns>
        public virtual string PrependMailto(ReadOnlySpan<char> markdown)
        {
            if (markdown.IsEmpty) return string.Empty;

            string prevChar = "<";
            string pattern = @"[\w\.-]+@[\w\.-]+\.\w+";
            var regex = new Regex(pattern, RegexOptions.Multiline | RegexOptions.CultureInvariant);

            // Matching runs on a string copy while slicing uses the span. Both share the same
            // indices.
            var matches = regex.Matches(markdown.ToString());
            int lastIndex = 0;
            var result = new System.Text.StringBuilder();

            if (matches.Count == 0) return markdown.ToString();

            foreach (Match match in matches)
                foreach (Group group in match.Groups)
                {
                    // Process email match
                    if (group.Index > lastIndex)
                    {
                        // Text outside of match
                        result.Append(markdown.Slice(lastIndex, group.Index - lastIndex));
                        lastIndex = group.Index;
                    }

                    // Addresses already in <…>, after "mailto:", in a URL ("/", "=") or as a link's text stay as they are.
                    if (group.Index == 0 || "<:[/=".IndexOf(markdown[group.Index - 1]) < 0)
                        result.Append(prevChar + group.Value + ">");
                    else
                        result.Append(group.Value);

                    lastIndex += group.Length; // Continue with remaining part of markdown.
                }

            // Copies the text after the last address, such as " now", as it is.
            if (lastIndex < markdown.Length)
                result.Append(markdown[lastIndex..]); // Append remaining part after matches

            return result.ToString();
        }

        public virtual string OnQualifyUrl(MarkdigHelperContext context, string url, bool image)
        {
            return OnQualifyUrl(context, url, image, null);
        }

        /// <summary>
        /// The first matching rule wins. An empty URL gives #, and a ~ or / path goes through
        /// UrlHelper.Content. A URL matched by UriProtocol stays as it is. After that comes a media
        /// filename, then a site node label, and otherwise the URL as given. Unlike OnPrepareLink,
        /// media is checked before node labels.
        /// </summary>
        public virtual string OnQualifyUrl(MarkdigHelperContext context, string url, bool image, List<KeyValuePair<string, string>> properties)
        {
            if (string.IsNullOrEmpty(url))
                return "#";

            var urlHelper = context?.requestContext?.UrlHelper();

            // Internal absolute link
            if (url.StartsWith("~"))
                return urlHelper?.Content(url) ?? url;

            if (url.StartsWith("/"))
                return urlHelper?.Content(url) ?? url;

            // external url
            if (UriProtocol.IsMatch(url))
                return url;

            // Media file
            MediaEntity? media = FindMediaFile(context, url);
            if (media != null)
            {
                FileInfo? media_file = context?.requestContext.MediaHelper().FileInfo(media);
                // A media record whose file is missing on disk yields an empty URL.
                if (media_file is not { Exists: true }) return "";

                // Create alternative thumbnail of size
                if (image)
                {
                    MediaHelper mediahelper = context.requestContext.MediaHelper();

                    int? width = null, height = null;
                    ThumbnailScaling? scaling = null;
                    ImageGravity? gravity = null;

                    // Size hints come from the query after the filename. It is HTML-decoded first,
                    // so &amp; separators written in markdown split correctly.
                    if (url.Contains('?'))
                    {
                        var queries = System.Web.HttpUtility.ParseQueryString(System.Web.HttpUtility.HtmlDecode(url[url.IndexOf('?')..]));

                        if (queries != null)
                        {
                            width = ConvertValue.To<int?>(queries["x"]);
                            width = width is not null ? width : ConvertValue.To<int?>(queries["width"]);

                            height = ConvertValue.To<int?>(queries["y"]);
                            height = height is not null ? height : ConvertValue.To<int?>(queries["height"]);

                            scaling = ConvertValue.To<ThumbnailScaling?>(queries["scaling"]);
                            gravity = ConvertValue.To<ImageGravity?>(queries["gravity"]);
                        }
                    }

                    // For each dimension, x or y beats width or height in the query. The query
                    // beats the view default, and width or height attributes override both and are
                    // popped from the list. E.g. photo.jpg?width=400 with a default height of 300
                    // and {width=250} gives 250 by 300.
                    width ??= context.DefaultImageWidth;
                    height ??= context.DefaultImageHeight;
                    if (properties != null)
                    {
                        width = properties.TryGetAndPopValue<int?>("width") ?? width;
                        height = properties.TryGetAndPopValue<int?>("height") ?? height;
                    }

                    // A thumbnail is made once either dimension is known. A missing scaling or
                    // gravity becomes that enum's default value.
                    if (width.HasValue || height.HasValue)
                    {
                        var new_image = mediahelper.CreateThumbnail(media_file, null, scaling.GetValueOrDefault(), gravity.GetValueOrDefault(), width, height);
                        return urlHelper?.Content(new_image);
                    }

                    // With no size at all, the image points to a copy of the original file, as
                    // non-image links do.
                    return urlHelper?.Content(media_file.CreateCopy());
                }

                return urlHelper?.Content(media_file.CreateCopy());
            }

            // Link to page with page as title
            SiteNode? siteNode = context?.requestContext?.SiteStructure().NodeByLabel(url);
            if (siteNode != null)
                return urlHelper?.Action(siteNode);

            return url;
        }

        /// <summary>
        /// Finds the media file.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        protected virtual MediaEntity FindMediaFile(MarkdigHelperContext context, string filename)
        {
            var mediaCollection = GetMedia(context);
            if (mediaCollection.IsEmpty())
                return null;

            // The name is URL-decoded and everything from its first ? on is ignored. It is then
            // compared case-insensitively with each Filename, and the first match wins:
            // Photo.JPG?x=10 matches photo.jpg.
            filename = System.Web.HttpUtility.UrlDecode(filename);
            int indexOf = filename.IndexOf('?');

            // Find file
            return mediaCollection.FirstOrDefault(m => string.Equals(indexOf > 0 ? filename[..indexOf] : filename, m.Filename, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the media.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual List<MediaEntity>? GetMedia(MarkdigHelperContext context)
        {
            // Media is looked up only when the context has a node id.
            if (context?.fkNode.HasValue != true) return null;
            // The list is cached on the context, so one ToHtml call fetches it once however many
            // links it holds.
            if (context.Media != null) return context.Media;

            using EntityHelper helper = context!.GetEntityHelper();
            // Fetches each media entity whose FkNode equals the context's node. The entity helper
            // is disposed when the method returns.
            context.Media = helper.FetchCollection<MediaEntity>(MediaFields.FkNode == context.fkNode);

            return context.Media;
        }
    }
}
