/*
 * Checks how the cms turns content text into HTML: BBCode with the default and the cms tag sets,
 * Markdown with app links, node media, galleries and partial views, and bare mail addresses. The
 * two facts create a node holding photo.png with ContentSupport.NodeWithImage and render through
 * the helper from site.Html. They then follow the emitted src and href URLs with
 * ContentSupport.CachedFile and check each cached image's size and format, where the unscaled copy
 * is 400×200 PNG.
 */
using System.Text.RegularExpressions;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using Xunit;

namespace QuaraNo.Cms.Tests.Content;

/// <summary>
/// Tests in one xUnit collection never run in parallel with each other, so these can share the
/// TestSite passed to the constructor.
/// </summary>
[Collection("Site")]
public class ContentFormatTests(TestSite site)
{
    /// <summary>
    /// Returns the URL captured from the index-th src attribute in document order; Regex.Matches
    /// throws ArgumentOutOfRangeException when there are fewer matches.
    /// </summary>
    static string Src(string html, int index = 0) => Regex.Matches(html, "src=\"([^\"]+)\"")[index].Groups[1].Value;

    // J38: BBCode to HTML: the default tag set, and the cms set resolving img/media to the node's files
    [Fact]
    public void BBCodeDefaultAndCmsTagSets()
    {
        using var scope = site.Scope(out _);
        var fkNode = ContentSupport.NodeWithImage(site, "photo.png", "bbcode-page");
        var html = site.Html(scope, new object());

        // The literal <x> is encoded, and the list and quote come out as block elements after the
        // closed paragraph.
        Assert.Equal("<p><strong>bold</strong> &lt;x&gt; <a href=\"http://a.test/\">A</a></p><ul><li>one</li><li>two</li></ul><div class=\"BBquote\">q</div>",
            html.ParseBBCodeDefault("[b]bold[/b] <x> [url=http://a.test/]A[/url]\n[list][*]one[*]two[/list][quote]q[/quote]").ToString());
        // Tags inside [code] are still converted, here [b] to strong, and [comment] leaves no
        // output.
        Assert.Equal("<pre class=\"BBCodesrccode\"><strong>x</strong></pre>", html.ParseBBCodeDefault("[code][b]x[/b][/code][comment]hidden[/comment]").ToString());
        // literal content is encoded where a template writes it, and handed as written to a tag's own handler
        Assert.Equal("<p><a href=\"http://a.test/?a=1&amp;b=2\">http://a.test/?a=1&amp;b=2</a></p>", html.ParseBBCodeDefault("[url]http://a.test/?a=1&b=2[/url]").ToString());
        // The gallery tag's body is read as options, so Columns 3 shows up as the class
        // gallery-columns-3.
        Assert.Contains("gallery-columns-3", html.ParseViewModel(eNodeArticleFormat.BBCodeCms, "[gallery]{\"Columns\":3}[/gallery]", fkNode, null).ToString());

        // The cms tag set resolves the bare file name against fkNode's files, and the img
        // attributes ask for a 100×50 Crop thumbnail.
        var cms = html.ParseViewModel(eNodeArticleFormat.BBCodeCms, "[img width=\"100\" height=\"50\" scaling=\"Crop\" alt=\"Red\"]photo.png[/img] [media]photo.png[/media]", fkNode, null).ToString();
        var thumbnail = ContentSupport.CachedFile(site, Src(cms));
        Assert.Equal((100u, 50u, ImageMagick.MagickFormat.Png), ContentSupport.Size(thumbnail));
        Assert.Contains("alt=\"Red\"", cms);
        // The media tag's link points to the full-size copy, so it keeps the original 400×200.
        var link = Regex.Match(cms, "<a href=\"([^\"]+)\" title=\"Red photo\">Red photo</a>").Groups[1].Value;
        Assert.Equal((400u, 200u, ImageMagick.MagickFormat.Png), ContentSupport.Size(ContentSupport.CachedFile(site, link)));
    }

    // J39: Markdown to HTML: app links, node media as cached copy and thumbnail, mail and external links, gallery and partial-view blocks
    [Fact]
    public void MarkdownWithCmsLinksMediaAndGallery()
    {
        using var scope = site.Scope(out _);
        var fkNode = ContentSupport.NodeWithImage(site, "photo.png", "markdown-page");
        Directory.CreateDirectory(Path.Combine(site.Root, "Views", "Content"));
        File.WriteAllText(Path.Combine(site.Root, "Views", "Content", "Part.cshtml"), "<b>partial @Model @(ViewData[\"context\"] is QuaraNo.Cms.MarkdownParser.MarkdigHelperContext)</b>");
        var html = site.Html(scope, (object)"model");
        var markdown = "See [about](~/about), [the photo](photo.png), info@test.local and [ext](https://example.org/).\n\n"
            + "![Red](photo.png?width=80&height=40&scaling=Crop)\n\n<gallery>{}</gallery>\n<partial>~/Views/Content/Part.cshtml</partial>\n";
        var result = html.ParseViewModel(eNodeArticleFormat.Markdown, markdown, fkNode, "model").ToString();

        Assert.Contains("href=\"/about\"", result);
        // A relative link to a node file becomes a cached copy at full size, not a thumbnail.
        var copy = ContentSupport.CachedFile(site, Regex.Match(result, "href=\"([^\"]+)\" title=\"the photo\"").Groups[1].Value);
        Assert.Equal((400u, 200u, ImageMagick.MagickFormat.Png), ContentSupport.Size(copy));
        Assert.Contains("href=\"mailto:info@test.local\"", result);
        Assert.Matches("href=\"https://example.org/\"[^>]*target=\"new\"", result);
        // The first src is the image, whose query string width=80&height=40&scaling=Crop gives an
        // 80×40 thumbnail.
        Assert.Equal((80u, 40u, ImageMagick.MagickFormat.Png), ContentSupport.Size(ContentSupport.CachedFile(site, Src(result))));
        Assert.Contains("<ul class=\"gallery", result);
        // The second src belongs to the gallery, which with empty options {} yields a 100×100
        // JPEG.
        Assert.Equal((100u, 100u, ImageMagick.MagickFormat.Jpeg), ContentSupport.Size(ContentSupport.CachedFile(site, Src(result, 1))));
        Assert.Contains("<b>partial model True</b>", result);
    }

    // Bare addresses become mail links; explicit mailto links and addresses already in <…> are left to Markdown
    [Theory]
    [InlineData("Mail a@b.com.", "<p>Mail <a href=\"mailto:a@b.com\">a@b.com</a>.</p>")]
    [InlineData("<a@b.com>", "<p><a href=\"mailto:a@b.com\">a@b.com</a></p>")]
    [InlineData("[x](mailto:a@b.com)", "<p><a href=\"mailto:a@b.com\" target=\"new\" rel=\"noopener\" title=\"x\">x</a></p>")]
    [InlineData("[a@b.com](mailto:a@b.com)", "<p><a href=\"mailto:a@b.com\" target=\"new\" rel=\"noopener\" title=\"a@b.com\">a@b.com</a></p>")]
    public void MarkdownMailAddresses(string markdown, string expected)
        => Assert.Equal(expected, new MarkdownParser.CmsMarkdigHelper().ToHtml(markdown).Trim());
}
