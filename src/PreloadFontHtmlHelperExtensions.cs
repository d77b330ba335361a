/*
 * Collects stylesheet URLs during a request and later writes them as preload links. The
 * PreloadFonts overloads add URLs to a PreloadFontContainer held in request storage and return
 * null, emitting nothing themselves. PreloadScript must therefore run after every PreloadFonts
 * call in the same request.
 */
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Html;

namespace QuaraNo.Cms;

public class PreloadFontContainer
{
    public List<string>? PreloadUrls { get; set; }
}

public static class PreloadFontHtmlHelperExtensions
{
    public static HtmlString PreloadFonts(this CmsRequestContext requestContext, string fontUrl)
    {
        // The container is created on first use, so repeated calls append to one list, and
        // duplicates are kept.
        PreloadFontContainer storage = requestContext.Storage(() => new PreloadFontContainer
        {
            PreloadUrls = new List<string>()
        });
        storage.PreloadUrls.Add(fontUrl);

        return null;
    }

    public static HtmlString PreloadFonts(this IHtmlHelper htmlHelper, string fontUrl)
    {
        PreloadFonts(htmlHelper.RequestContext(), fontUrl);
        return null;
    }

    public static HtmlString PreloadFonts(this IHtmlHelper htmlHelper, List<string> fontUrl)
    {
        foreach (string? url in fontUrl) PreloadFonts(htmlHelper, url);
        return null;
    }

    public static HtmlString PreloadScript(this IHtmlHelper htmlHelper)
    {
        StringBuilder sb = new StringBuilder();

        PreloadFontContainer? storage = htmlHelper.RequestContext().Storage<PreloadFontContainer>();
        if (storage?.PreloadUrls != null && !storage.PreloadUrls.IsEmpty())
        {
            foreach (string preloadUrl in storage.PreloadUrls)
                sb.Append($"<link rel='preload' property='stylesheet' href='{SecurityElement.Escape(preloadUrl)}' type='text/css' as='style' />\n");
            sb.AppendLine("<script type='text/javascript'>")
                .AppendLine("document.querySelectorAll('link[rel=preload]').forEach(function(node) { node.setAttribute('rel', 'stylesheet'); });")
                .AppendLine("</script>");
        }

        return new HtmlString(sb.ToString());
    }
}
