/*
 * Builds real image files through ContentSupport under the site root and passes them to
 * MediaHelper, MimetypeHelper, the file cache service and the temporary files service. Results are
 * checked by their pixel size and format (ContentSupport.Size) and by where they land relative to
 * the CmsApplicationInfo paths. The file cache test reaches into the cache's private LiteDB
 * collection by reflection to backdate index entries, so that Maintenance treats them as expired.
 */
using ImageMagick;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Media.FileCache;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.TemporaryFiles;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Content;

[Collection("Site")]
public class MediaTests(TestSite site)
{
    /// <summary>
    /// These helpers resolve the service again on each access; Folder places files under
    /// site.Root/images.
    /// </summary>
    MediaHelper Media => site.Services.GetRequiredService<MediaHelper>();
    CmsApplicationInfo Info => site.Services.GetRequiredService<CmsApplicationInfo>();
    string Folder(string name) => Path.Combine(site.Root, "images", name);

    // J40: thumbnails (fit, crop at a gravity, output type) kept in the public cache per size; a cropped area; a resize
    [Fact]
    public void ThumbnailsResizesAndCrops()
    {
        // The 400×200 source has a 2:1 ratio, which the expected sizes below depend on.
        var source = ContentSupport.Image(Folder("wide.png"), 400, 200);

        // Fit keeps the ratio inside 100×100: 400×200 scaled by 0.25 gives 100×50, written as JPEG
        // because Image.Jpg is asked for.
        var fit = Media.CreateThumbnail(source, Image.Jpg, ThumbnailScaling.Fit, 100, 100);
        Assert.Equal((100u, 50u, MagickFormat.Jpeg), ContentSupport.Size(fit));
        Assert.StartsWith(Info.PublicCachePath, fit.FullName);
        // Crop fills the full 100×100; a null output type keeps the source's PNG format.
        var crop = Media.CreateThumbnail(source, null, ThumbnailScaling.Crop, ImageGravity.North, 100, 100);
        Assert.Equal((100u, 100u, MagickFormat.Png), ContentSupport.Size(crop));
        Assert.NotEqual(fit.DirectoryName, crop.DirectoryName);
        // The same settings must return the cached file untouched: the same path and the same last
        // write time, so nothing is rewritten.
        var again = Media.CreateThumbnail(source, Image.Jpg, ThumbnailScaling.Fit, 100, 100);
        Assert.Equal((fit.FullName, fit.LastWriteTimeUtc), (again.FullName, again.LastWriteTimeUtc));
        // A non-image output type (Zip) gives null instead of a file.
        Assert.Null(Media.CreateThumbnail(source, Application.Zip, ThumbnailScaling.Fit, 10, 10));

        var area = new FileInfo(Folder("out/area.jpg"));
        // The crop rectangle starts at (10,20) and its 50×40 size becomes the output size.
        Assert.True(Media.CropAndSaveAs(source, area, Image.Jpg, new CropSettings { X = 10, Y = 20, Width = 50, Height = 40 }));
        Assert.Equal((50u, 40u, MagickFormat.Jpeg), ContentSupport.Size(area));
        var padded = new FileInfo(Folder("out/padded.png"));
        // FittingWidthHeight gives exactly the requested 100×100, unlike Fit above, which gave
        // 100×50.
        Assert.True(source.ResizeAndSaveAs(padded, null, ThumbnailScaling.FittingWidthHeight, ImageGravity.Center, 100, 100));
        Assert.Equal((100u, 100u, MagickFormat.Png), ContentSupport.Size(padded));
    }

    // J42: the MIME type of a file from its content, and its cms_mimetype row created once and found again by id
    [Fact]
    public void MimetypeDetectedAndRecorded()
    {
        using var scope = site.Scope(out _);
        var mimetypes = site.Services.GetRequiredService<MimetypeHelper>();
        // The ".data" name carries no hint, so the GIF type must come from the content.
        var file = ContentSupport.Image(Folder("animation.data"), 10, 10, MagickFormat.Gif);
        // Assert.Same: detection returns the shared Image.Gif item, not a copy.
        Assert.Same(Image.Gif, file.MimeType());

        using var entityHelper = EntityHelper.Create();
        var row = mimetypes.ValidateMimetypeInDB(entityHelper, "image/gif");
        Assert.Equal("gif", row.DefaultExtension);
        // Looking up by the item instead of the string finds the same row; the next line proves
        // that no second row was made.
        Assert.Equal(row.Id, mimetypes.ValidateMimetypeInDB(entityHelper, Image.Gif).Id);
        Assert.Single(entityHelper.FetchCollection<MimetypeEntity>(MimetypeFields.Mimetype == "image/gif"));
        // An unknown type gives null and, unlike a known one, no row is expected.
        Assert.Null(mimetypes.ValidateMimetypeInDB(entityHelper, "x-unknown/nothing"));
        // The row's id maps back to the same shared MIME item.
        Assert.Same(Image.Gif, mimetypes.FindMimetypeItem((uint?)row.Id));
    }

    // J43: the file-cache index gives a file a stable id (its copies' folder); maintenance drops entries of files that are gone
    // and expired copies
    [Fact]
    public void FileCacheIndexAndMaintenance()
    {
        using var scope = site.Scope(out var requestContext);
        var cache = site.Services.GetRequiredService<CmsMediaHelperFileCacheService>();
        // GUID names keep repeated runs from finding old index entries.
        var kept = ContentSupport.Image(Path.Combine(Info.TemporaryUploadFilePath, $"kept-{Guid.NewGuid():n}.png"), 10, 10);
        var gone = ContentSupport.Image(Path.Combine(Info.TemporaryUploadFilePath, $"gone-{Guid.NewGuid():n}.png"), 10, 10);

        var id = cache.GetUniqueID(kept.FullName);
        Assert.Equal(id, cache.GetUniqueID(kept.FullName));
        Assert.Equal(eMimeType.ImagePng, cache.GetCachedNode(kept.FullName).Mimetype);
        // A copy's public path is "~/cache/" followed by the file's id in hex, so the id doubles
        // as the copies' folder.
        Assert.StartsWith($"~/cache/{id:x}/", Media.CreateCopy(kept).Replace('\\', '/'));
        Assert.NotEqual(id, cache.GetUniqueID(gone.FullName));
        // Deleted after it is indexed, so Maintenance must drop an entry whose file is gone.
        gone.Delete();

        // A media file in "cachePrivate" (beside the public "cache", as in the example), with its copy and thumbnail, all
        // indexed long ago: the public cache path's expiry removes the copy and thumbnail and leaves the original.
        var media = ContentSupport.Image(Path.Combine(Info.MediaPath, $"j43-{Guid.NewGuid():n}.png"), 10, 10);
        // Strips the "~/cache/" prefix to map the copy's app path onto PublicCachePath on disk.
        var copy = new FileInfo(Path.Combine(Info.PublicCachePath, Media.CreateCopy(media)["~/cache/".Length..]));
        var thumbnail = Media.CreateThumbnail(media, Image.Png, ThumbnailScaling.Fit, 5, 5);
        // Reads FileCacheHelperBase's private "_collection" field by name; renaming that field
        // breaks this test.
        var index = (LiteDB.ILiteCollection<CachedNode>)typeof(FileCacheHelperBase).GetField("_collection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cache);
        foreach (var file in new[] { media, copy, thumbnail })
        {
            var node = index.FindOne(n => n.Fullpath == file.FullName);
            Assert.NotNull(node);
            // 400 days back is far beyond any expiry the test counts on.
            node.Created = DateTime.Now.AddDays(-400);
            index.Update(node);
        }

        // Maintenance returns its activity, finished at 100.
        var activity = cache.Maintenance(requestContext);
        Assert.Equal(100, activity.Progress);
        Assert.Null(cache.GetExistingId(gone.FullName));
        // The kept file keeps its id after maintenance.
        Assert.Equal(id, cache.GetExistingId(kept.FullName));
        Assert.True(File.Exists(kept.FullName));
        Assert.Equal((true, false, false), (File.Exists(media.FullName), File.Exists(copy.FullName), File.Exists(thumbnail.FullName)));
    }

    // J44: an upload becomes a temporary file with a JPEG thumbnail and an encrypted key to its activity; types can be refused; old ones are cleaned up
    [Fact]
    public void TemporaryUploads()
    {
        using var scope = site.Scope(out var requestContext);
        var service = site.Services.GetRequiredService<ICmsTemporaryFilesService>();
        using var entityHelper = EntityHelper.Create();
        var upload = ContentSupport.Image(Path.Combine(site.Root, "uploads", "upload.tmp"), 300, 150);

        var model = new TemporaryUploadedFileModel();
        // A 300×150 upload with a 64×64 Crop thumbnail. The empty list sets no allowed types, and
        // the name contains a space.
        service.UpdateTempFileModelCreateActivity(requestContext, entityHelper, model, upload, 64, 64, ThumbnailScaling.Crop, [], "My photo.png", true);
        Assert.Equal(TemporaryUploadedFileStatus.Ok, model.State);
        // The space in the name becomes a hyphen, and the type is read from the content, not from
        // ".tmp".
        Assert.Equal(("My-photo.png", "image/png"), (model.Filename, model.Mimetype));
        Assert.StartsWith(Info.TemporaryUploadFilePath, model.File.FullName);
        // The thumbnail is JPEG even though the upload is PNG.
        Assert.Equal((64u, 64u, MagickFormat.Jpeg), ContentSupport.Size(ContentSupport.CachedFile(site, model.Thumbnail)));
        // The model's key leads back to the activity, which holds the temporary file's path.
        var activity = TempFileInfoActivity.FetchByKey(requestContext, entityHelper, model.TempFileKey);
        Assert.Equal((model.File.FullName, 100), (activity.TemporaryFile.FullName, activity.Progress));

        var refused = new TemporaryUploadedFileModel();
        var other = ContentSupport.Image(Path.Combine(site.Root, "uploads", "other.tmp"), 10, 10);
        // Only JPEG is allowed, so this PNG is refused.
        service.UpdateTempFileModelCreateActivity(requestContext, entityHelper, refused, other, 64, 64, null, [Image.Jpg], "other.png", false);
        Assert.Equal(TemporaryUploadedFileStatus.InvalidMimetype, refused.State);
        var notes = new FileInfo(Path.Combine(site.Root, "uploads", "notes"));
        File.WriteAllText(notes.FullName, "text");
        var unknown = new TemporaryUploadedFileModel();
        // This overload takes no thumbnail settings; text content of no known type is still
        // accepted as application/octet-stream.
        service.UpdateTempFileModelCreateActivity(requestContext, entityHelper, unknown, notes, "notes", false);
        Assert.Equal((TemporaryUploadedFileStatus.Ok, "application/octet-stream"), (unknown.State, unknown.Mimetype));

        // The creation time is set two days back so that the clean-up treats the file as old.
        File.SetCreationTime(model.File.FullName, DateTime.Now.AddDays(-2));
        TempFileInfoActivity.CleanUpTempFiles(requestContext);
        Assert.False(File.Exists(model.File.FullName));

        // a temporary file moves to its node's media folder; a replacement whose copy fails keeps the stored file
        var stored = new MediaEntity { FkNode = site.Home.Id, Filename = "notes.txt" };
        var moved = new TempFileInfoActivity { TemporaryFullname = notes.FullName };
        // The first AddFile moves the notes file into the node's media folder. The second has no
        // source left and throws, and the stored file must still hold "text".
        Media.AddFile(stored, moved);
        Assert.ThrowsAny<IOException>(() => Media.AddFile(stored, moved));
        Assert.Equal("text", File.ReadAllText(Media.FileInfo(stored).FullName));
    }
}
