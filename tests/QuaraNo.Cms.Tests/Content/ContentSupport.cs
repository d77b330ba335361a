using ImageMagick;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Nodes;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Tests.Content;

/// <summary>Images made with Magick.NET, and a page node of the test site holding one of them as its media.</summary>
static class ContentSupport
{
    public static FileInfo Image(string path, uint width, uint height, MagickFormat format = MagickFormat.Png)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var image = new MagickImage(MagickColors.Red, width, height))
            image.Write(path, format);
        return new FileInfo(path);
    }

    public static (uint Width, uint Height, MagickFormat Format) Size(FileInfo file)
    {
        var info = new MagickImageInfo(file);
        return (info.Width, info.Height, info.Format);
    }

    /// <summary>A page node with one 400×200 PNG as its media; returns the node id.</summary>
    public static uint NodeWithImage(TestSite site, string filename, string label)
    {
        using var entityHelper = EntityHelper.Create();
        var node = new NodeEntity { FkDomain = site.Domain.Id, Label = label, Title = label, Url = label, ContentType = eNodeContentType.CmsPage, DateCreated = DateTime.Now, DateModified = DateTime.Now };
        node.Save(entityHelper);
        var media = new MediaEntity { FkDomain = site.Domain.Id, FkNode = node.Id, Filename = filename, Title = "Red photo", DateCreated = DateTime.Now, DateModified = DateTime.Now };
        media.Save(entityHelper);
        Image(site.Services.GetRequiredService<MediaHelper>().FileInfo(media).FullName, 400, 200);
        site.Services.GetRequiredService<SiteStructureHelper>().ForceUpdate();
        return node.Id;
    }

    /// <summary>The file behind a public cache URL (~/cache/... as /cache/...).</summary>
    public static FileInfo CachedFile(TestSite site, string url)
    {
        Xunit.Assert.StartsWith("/cache/", url);
        return new FileInfo(Path.Combine(site.Services.GetRequiredService<Common.CmsApplicationInfo>().PublicCachePath, Uri.UnescapeDataString(url["/cache/".Length..])));
    }
}
