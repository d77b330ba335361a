/*
 * Uploads a 64×48 red PNG through the temporary-files service, saves it as the test domain's icon,
 * checks the stored file and the cached favicon and icon URLs, then deletes it. Save and Delete
 * both return the model, whose IconSet shows the current state; after Delete the file is gone and
 * the cache lookup returns null.
 */
using ImageMagick;
using QuaraNo.Cms.Domain;
using QuaraNo.Cms.TemporaryFiles;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class DomainIconTests(TestSite site)
{
    // J55: an uploaded image becomes the domain's 1024px PNG icon with favicon and sized thumbnails; Delete removes it
    [Fact]
    public void UploadedIconIsStoredAndServedAsFavicon()
    {
        using var scope = site.Scope(out var rc);
        var service = site.Services.GetRequiredService<CmsDomainIconService>();
        using var image = new MagickImage(MagickColors.Red, 64, 48);
        TemporaryUploadedFileModel upload;
        // The entity helper lives only for the upload; Save then gets the temporary file model.
        using (var eh = EntityHelper.Create())
            upload = site.Services.GetRequiredService<ICmsTemporaryFilesService>().AsTempFile(rc, eh, new MemoryStream(image.ToByteArray(MagickFormat.Png)), "logo.png");

        var model = service.Save(rc, new DomainIconModel { Id = site.Domain.Id, Icon = upload });
        Assert.True(model.IconSet);
        Assert.NotNull(model.Icon.Thumbnail);
        using (var stored = new MagickImage(service.DomainIcon(site.Domain.Id).FullName))
            Assert.Equal((MagickFormat.Png, 1024u), (stored.Format, Math.Max(stored.Width, stored.Height)));
        var icons = service.GetIconsForDomainFromCache(rc);
        Assert.EndsWith(".ico", icons.Favicon);
        Assert.All(new[] { icons.Icon16, icons.Icon32, icons.Icon180 }, u => Assert.EndsWith(".png", u));

        Assert.False(service.Delete(rc, model).IconSet);
        Assert.False(service.DomainIcon(site.Domain.Id).Exists);
        Assert.Null(service.GetIconsForDomainFromCache(rc));
    }
}
