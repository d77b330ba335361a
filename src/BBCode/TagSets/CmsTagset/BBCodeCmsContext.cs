/*
 * Turns paths, site nodes, thumbnail files and media files into URLs for BBCode output through the
 * request context's URL helper. It also loads the media of node FkNode once and caches them.
 * GetUrl leaves values that start with a scheme and host as they are and makes the rest absolute
 * or content-relative depending on AbsoluteUrls. ResolveUrl(string) then hands the result to the
 * optional DoSomethingWithUrl hook. Without a RequestContext, the overloads return the input, an
 * empty string or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Nodes;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.BBCode.TagSets.CmsTagset
{
    public class BBCodeCmsContext : BBCodeContext
    {
        public delegate string ProcessUrlDelegate(BBCodeCmsContext context, string path);

        /// <summary>
        /// Only ResolveUrl(string) applies this hook, and it does so last; the node, file and media
        /// overloads bypass it.
        /// </summary>
        public ProcessUrlDelegate DoSomethingWithUrl;
        /// <summary>
        /// A null value means the media have not been fetched yet. An empty list means they were
        /// fetched with no results, which the GetMedia methods report as null.
        /// </summary>
        private List<MediaEntity> _media;

        public uint? FkNode { get; set; }
        public bool AbsoluteUrls { get; set; }
        public bool SimpleHTMLEncode { get; set; }
        public bool FirstBlockElementOnly { get; set; }
        public bool CreateParagraphs { get; set; }
        public bool AbsoluteUrlTarget { get; set; }
        public string PageUrl { get; set; }

        public IHtmlHelper HtmlHelper { get; set; }
        public CmsRequestContext RequestContext { get; set; }

        public List<string> Errors { get; set; }

        /// <summary>
        /// Returns a new list over the cache on each call, or null when there are no media. While
        /// _media is still null, a new EntityHelper is created and disposed. GetMedia(helper)
        /// leaves _media null when FkNode is null, so without a node this repeats on every call.
        /// </summary>
        public virtual List<MediaFile> GetMedia()
        {

            List<MediaFile> result;
            if (_media == null)
            {

                using (var helper = EntityHelper.Create())
                {
                    result = GetMedia(helper);
                }
            }
            else
            {
                if (_media.IsEmpty())
                {
                    return null;
                }

                return _media.ToList<MediaFile>();
            }

            return result;
        }

        public virtual List<MediaFile> GetMedia(EntityHelper helper)
        {

            if (FkNode == null)
            {
                return null;
            }
            if (_media == null)
            {
                // The media are fetched once per context, and later calls reuse them even if
                // FkNode changes.
                _media = helper.FetchCollection<MediaEntity>(MediaFields.FkNode == FkNode);
            }

            if (_media.IsEmpty())
            {
                return null;
            }

            return _media.ToList<MediaFile>();
        }

        public string ResolveUrl(string url)
        {
            url = GetUrl(url);

            if (DoSomethingWithUrl != null)
            {
                url = DoSomethingWithUrl(this, url);
            }

            return url;
        }


        public virtual string ResolveUrl(SiteNode node)
        {
            // Returns an empty string, not null, when there is no RequestContext or the helper
            // yields null.
            return RequestContext?.UrlHelper().Action(node) ?? "";
        }

        public virtual string ResolveUrl(FileInfo thumbnailFile)
        {
            if (AbsoluteUrls && RequestContext != null)
            {
                return RequestContext.UrlHelper().Canonical(RequestContext, thumbnailFile);
            }
            else if (RequestContext != null)
            {
                return RequestContext.UrlHelper().Content(thumbnailFile);
            }
            return "";
        }

        /// <summary>
        /// Only MediaEntity instances resolve; anything else, or a missing MediaHelper, gives null.
        /// </summary>
        public virtual string ResolveUrl(MediaFile file)
        {
            if (file is MediaEntity me)
            {
                MediaHelper media = RequestContext?.MediaHelper();
                if (media != null)
                {
                    // Media files are kept private (MediaSettingsHelper.KeepMediaFilesPrivate), so the URL is that of a public copy.
                    return ResolveUrl(media.CreateCopy(media.FileInfo(me)));
                }
            }
            return null;
        }

        protected virtual string GetUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            // The pattern needs word characters, "://" and at least one host character. A relative
            // path like "/img/a.png", or a value without "//" like "mailto:x", goes on to be
            // rewritten.
            if (regExUrl.IsMatch(url))
            {
                // starts with a protocol, no touching needed
                return url;
            }

            if (AbsoluteUrls && RequestContext != null)
            {
                return GetAbsoluteUrl(RequestContext, url);
            }
            if (RequestContext != null)
            {
                return RequestContext.UrlHelper().Content(url);
            }
            return url;
        }

        /// <summary>
        /// Builds the canonical URL from the request's DomainDns and the given path.
        /// </summary>
        public virtual string GetAbsoluteUrl(CmsRequestContext requestContext, string url)
        {
            return requestContext.UrlHelper().Canonical(requestContext, requestContext.DomainDns, url);
        }

        public BBCodeCmsContext()
        {
            
        }

        private static Regex regExUrl = new Regex(@"^(?<proto>\w+)://[^/]+?(?<port>:\d+)?(/|$)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
