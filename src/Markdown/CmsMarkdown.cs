/*
 * Markdown renderer that rewrites links and image sources for CMS pages. MarkdownDeep calls the
 * OnPrepare hooks while transforming. They resolve app-relative paths through the request's
 * IUrlHelper, keep absolute URLs, and otherwise look the text up among media attached to FkNode,
 * then among site node labels. A non-empty media list is fetched on the first lookup and reused
 * for later links.
 */
using System.Collections.Specialized;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Resources;
using QuaraNo.Common;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Path = System.IO.Path;
using MarkdownDeep;

namespace QuaraNo.Cms.Markdown;

public class CmsMarkdown : MarkdownDeep.Markdown
{
    private List<MediaEntity>? _media;

    public CmsMarkdown(CmsRequestContext request)
    {
        RequestContext = request;
        Url = request.GetService<IUrlHelper>();
    }

    public virtual bool SetTargetAbsoluteUrls { get; set; } = true;
    public virtual CmsRequestContext RequestContext { get; private set; }
    public virtual IUrlHelper Url { get; private set; }

    public virtual uint? FkNode { get; set; }

    public override void OnPrepareLink(HtmlTag tag)
    {
        // Order matters. App-relative paths go through Url.Content, and absolute protocol URLs and
        // mailto links keep their href; when SetTargetAbsoluteUrls is true they also get a target
        // and rel noopener. Any other text is tried as an attached media filename.
        string href = tag.attributes["href"];
        if (href.StartsWith("~"))
            tag.attributes["href"] = Url.Content(href);
        else if (href.StartsWith("/"))
            tag.attributes["href"] = Url.Content(href);
        else if (QuaraNo.Common.Validation.UriProtocol.IsMatch(href) || href.StartsWith("mailto:"))
        {
            tag.attributes["href"] = href;
            if (SetTargetAbsoluteUrls)
            {
                tag.attributes["target"] = "new";
                tag.attributes["rel"] = "noopener";
            }

            return;
        }
        else
        {
            // Links need an exact, case-insensitive filename match. A hit links to the media copy
            // in a new tab, and a miss falls through to the base handling.
            MediaEntity? file = FindMediaFile(href, false);
            if (file != null)
            {
                href = Url.Content(new FileInfo(file.VirtualPath()).CreateCopy());
                tag.attributes["target"] = "_blank";
                tag.attributes["href"] = OnQualifyUrl(href);
                return;
            }
        }

        base.OnPrepareLink(tag);
    }

    public override void OnPrepareImage(HtmlTag tag, bool TitledImage)
    {
        // update src by parsing urls
        tag.attributes["src"] = OnQualifyUrl(tag.attributes["src"], true);
    }

    public override bool OnGetImageSize(string url, bool TitledImage, out int width, out int height)
    {
        // Returning false leaves image dimensions unknown, so no width or height is computed here.
        width = -1;
        height = -1;
        return false;
    }

    public override string OnQualifyUrl(string url)
    {
        return OnQualifyUrl(url, false);
    }

    public virtual string OnQualifyUrl(string url, bool image)
    {
        // Empty URLs become #, and a media file that matches but is missing on disk yields an
        // empty string.
        if (string.IsNullOrEmpty(url)) return "#";
        if (url.StartsWith("~")) return Url.Content(url);
        if (url.StartsWith("/")) return Url.Content(url);
        if (QuaraNo.Common.Validation.UriProtocol.IsMatch(url)) return url;

        MediaEntity? file = FindMediaFile(url, image);
        if (file != null)
        {
            FileInfo info = new FileInfo(file.VirtualPath());
            if (!info.Exists) return "";
            // The query text is HTML-decoded first because Markdown source may carry &amp;.
            // Example: logo.png?x=200&amp;y=100 matches media logo.png by prefix and yields a 200
            // by 100 thumbnail with the default scaling; with only x given, the plain copy is
            // used.
            if (image && url.Contains('?'))
            {
                NameValueCollection? urlParams = System.Web.HttpUtility.ParseQueryString(System.Web.HttpUtility.HtmlDecode(url.Substring(url.IndexOf('?'))));
                int? x = urlParams["x"].To<int?>() ?? urlParams["width"].To<int?>();
                int? y = urlParams["y"].To<int?>() ?? urlParams["height"].To<int?>();
                ThumbnailScaling? scaling = urlParams["scaling"].To<ThumbnailScaling?>();
                if (x.HasValue && y.HasValue)
                    return Url.Content(info.Thumbnail(scaling.GetValueOrDefault(), x.Value, y.Value));
                return Url.Content(info.CreateCopy());
            }

            return Url.Content(info.CreateCopy());
        }

        if (RequestContext != null)
        {
            // Text that matches no media is treated as a site node label and becomes that node's
            // action URL.
            SiteNode? node = RequestContext.SiteStructure().NodeByLabel(url);
            if (node != null) return Url.Action(node);
        }

        return base.OnQualifyUrl(url);
    }

    protected virtual MediaEntity? FindMediaFile(string filename, bool image)
    {
        List<MediaEntity>? media = GetMedia();
        // Images match by prefix so a query string after the filename does not stop the match,
        // while ordinary links need the whole filename.
        if (media.IsEmpty()) return null;

        if (!image)
            return media.FirstOrDefault(m => // exact file match
                string.Equals(filename, m.Filename, StringComparison.OrdinalIgnoreCase));

        return media.FirstOrDefault(m => // starts with file match
            filename.StartsWith(m.Filename, StringComparison.OrdinalIgnoreCase));
    }

    protected virtual List<MediaEntity>? GetMedia()
    {
        if (_media == null)
        {
            using EntityHelper entityHelper = EntityHelper.Create();
            return _media = GetMedia(entityHelper);
        }

        if (_media.IsEmpty()) return null;
        return _media;
    }

    protected virtual List<MediaEntity>? GetMedia(EntityHelper entityHelper)
    {
        // Without FkNode no media is queried, and every lookup misses.
        if (!FkNode.HasValue) return null;
        if (_media == null) _media = entityHelper.FetchCollection<MediaEntity>(MediaFields.FkNode == FkNode);
        if (_media.IsEmpty()) return null;
        return _media;
    }
}
