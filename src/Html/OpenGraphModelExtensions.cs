/*
 * Builds the Open Graph image meta tags for a page. GetImageUrl picks the first available source:
 * the graph's own Image, else a thumbnail of DefaultImageFile scaled to the model's minimum width
 * and height, else the site owner's default icon path. Each source is made absolute through
 * Url.Canonical. OpenGraphImageMetaTag then turns that URL into an og:image tag.
 */
using System.Linq;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.OpenGraph;
using QuaraNo.Common.Imaging;

namespace QuaraNo.Cms.Html
{
    public static class OpenGraphModelExtensions
    {
        public static HtmlString OpenGraphImageMetaTag(this IHtmlHelper htmlHelper, OpenGraphModel graph, SiteOwnerModel siteOwner)
        {
            string imageUrl = GetImageUrl(graph, htmlHelper.RequestContext(), htmlHelper.UrlHelper(), siteOwner);
            // When no source yields a URL, null is returned, and Razor renders null as nothing.
            if (string.IsNullOrEmpty(imageUrl)) return null;

            var sb = new System.Text.StringBuilder();

            sb.Append($"<meta property=\"og:image\" content=\"{imageUrl}\" />\n");

            // Width and height are written only as a pair, so if either value is unknown both are
            // left out.
            if (graph.ImageHeight.HasValue && graph.ImageWidth.HasValue)
            {
                sb.Append($"<meta property=\"og:image:width\" content=\"{graph.ImageWidth}\" />\n")
                    .Append($"<meta property=\"og:image:height\" content=\"{graph.ImageHeight}\" />\n");
            }

            return new HtmlString(sb.ToString());
        }


        public static string GetImageUrl(this OpenGraphModel graph, CmsRequestContext requestContext, IUrlHelper Url,
            SiteOwnerModel siteOwner)
        {
            if (!string.IsNullOrEmpty(graph.Image)) return Url.Canonical(requestContext, graph.Image);

            if (graph.DefaultImageFile != null)
                return Url.Canonical(requestContext,
                    graph.DefaultImageFile.Thumbnail(ThumbnailScaling.CALCULATED_KEEPASPECT_USECROP, OpenGraphModel.MinimumImageWidth, OpenGraphModel.MinimumImageHeight));

            // A null siteOwner makes this check false, so the method returns null instead of
            // throwing.
            if (siteOwner?.DefaultSiteIconPath != null)
                return Url.Canonical(requestContext, siteOwner.DefaultSiteIconPath);

            return null;
        }
    }
}
