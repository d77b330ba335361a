/*
 * Moves uploaded files into the application's temporary upload folder and records each one as a
 * TempFileInfoActivity. AsTempFile first writes the incoming stream to a scratch file, then hands
 * it to the short UpdateTempFileModelCreateActivity; the longer overload also filters by allowed
 * mimetypes and can build a thumbnail. Both fill a TemporaryUploadedFileModel with the stored
 * filename, mimetype and an encrypted key for the activity, and callers read the outcome from its
 * State.
 */
using Microsoft.AspNetCore.Routing;
using System.IO;
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Activities;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Cms.Media;
using QuaraNo.Orm.Entities;
using QuaraNo.Common.Imaging;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Mimetype;

namespace QuaraNo.Cms.TemporaryFiles;

public class CmsTemporaryFilesService : ICmsTemporaryFilesService
{
    public readonly IOHelper IOHelper;
    public readonly CmsApplicationInfo ApplicationInfo;
    public readonly MimetypeHelper MimetypeHelper;
    public readonly MediaHelper MediaHelper;
    public readonly CmsSettingsHelper CmsSettings;

    public CmsTemporaryFilesService(IOHelper ioHelper, CmsApplicationInfo applicationInfo, MimetypeHelper mimetypeHelper, MediaHelper mediaHelper, CmsSettingsHelper settingsHelper)
    {
        IOHelper = ioHelper;
        ApplicationInfo = applicationInfo;
        MimetypeHelper = mimetypeHelper;
        MediaHelper = mediaHelper;
        CmsSettings = settingsHelper;
    }

    public virtual TemporaryUploadedFileModel AsTempFile(CmsRequestContext requestContext, EntityHelper entityHelper, Stream stream, string originalFilename)
    {
        var tempUploadFile = new TemporaryUploadedFileModel();

        var tempFile = GetFileFromStream(stream);

        // Failed is set only when the scratch file is missing; exceptions thrown while copying or
        // moving reach the caller.
        if (tempFile == null || !tempFile.Exists)
        {
            tempUploadFile.State = TemporaryUploadedFileStatus.Failed;
        }
        else
        {
            UpdateTempFileModelCreateActivity(requestContext, entityHelper, tempUploadFile, tempFile, originalFilename, false);
        }

        return tempUploadFile;
    }

    /// <summary>
    /// The stream is copied from its current position and is not disposed here, so the caller keeps
    /// ownership of it.
    /// </summary>
    protected virtual FileInfo GetFileFromStream(Stream stream)
    {
        var bin = new FileInfo(PathHelpers.GetTempFileName("bin"));

        using (var output = new FileStream(bin.FullName, FileMode.Create))
        {
            stream.CopyTo(output);
        }

        // Refresh reloads the cached file state so that Exists and Length reflect the file just
        // written.
        bin.Refresh();

        return bin;
    }

    public virtual void UpdateTempFileModelCreateActivity(CmsRequestContext requestContext, EntityHelper entityHelper, TemporaryUploadedFileModel tempUploadFile, FileInfo tempFile, string originalFilename, bool normalizeFilename)
    { 
        // A file whose type cannot be detected is treated as Application.OctetStream.
        var filetype = tempFile.MimeType() ?? Application.OctetStream;

        MimetypeHelper.ValidateMimetypeInDB(entityHelper, filetype);

        var temporaryFilesPath = ApplicationInfo.TemporaryUploadFilePath;
        var temporaryFileName = IOHelper.CreateTempFilename(originalFilename);
        var cmsApplicationFilename = IOHelper.NormalizePath(temporaryFilesPath, temporaryFileName);
        IOHelper.DirectoryExists(temporaryFilesPath);

        // FileInfo.MoveTo also points tempFile at its new path, so the activity created next
        // refers to the file inside the temporary upload folder.
        tempFile.MoveTo(cmsApplicationFilename);

        var tempFileActivity = TempFileInfoActivity.Create(tempFile, filetype, originalFilename, normalizeFilename);
        // The file is complete by now, so progress is recorded as 100 before saving.
        tempFileActivity.Progress = 100;

        tempFileActivity.Save(requestContext);

        tempUploadFile.Filename = tempFileActivity.Filename;
        tempUploadFile.Mimetype = filetype.Mimetype;
        // The key is built from the activity's Id after Save and handed out instead of the raw Id.
        tempUploadFile.TempFileKey = requestContext.EncryptedKey().Get(tempFileActivity.Id);
        tempUploadFile.File = tempFileActivity.TemporaryFile;
        tempUploadFile.filetype = filetype;
        tempUploadFile.State = TemporaryUploadedFileStatus.Ok;
    }
   
    public virtual void UpdateTempFileModelCreateActivity(CmsRequestContext requestContext, EntityHelper helper, TemporaryUploadedFileModel tempUploadFile, FileInfo tempFile, int thumbnailWidth, int thumbnailHeight, ThumbnailScaling? scaling, List<FileType> allowedMimetypes, string originalFilename, bool normalizeFilename)
    {
        var filetype = tempFile.MimeType() ?? Application.OctetStream;
        var url = requestContext.UrlHelper();

        // When allowedMimetypes has entries, any other type returns InvalidMimetype at once;
        // nothing is validated, moved or saved, and the scratch file stays at its old path.
        if (!allowedMimetypes.IsEmpty() && !allowedMimetypes.Contains(filetype))
        {
            tempUploadFile.State = TemporaryUploadedFileStatus.InvalidMimetype;
            return;
        }

        MimetypeHelper.ValidateMimetypeInDB(helper, filetype);

        var temporaryFilesPath = ApplicationInfo.TemporaryUploadFilePath;
        var temporaryFileName = IOHelper.CreateTempFilename(originalFilename);
        var filename = temporaryFilesPath.Normalize(temporaryFileName);

        temporaryFilesPath.DirectoryExists();

        tempFile.MoveTo(filename);

        var tempFileActivity = TempFileInfoActivity.Create(tempFile, filetype, originalFilename, normalizeFilename);

        // A thumbnail is made only when a scaling mode is passed and MediaHelper reports the type
        // as an image; otherwise width and height are ignored.
        if (scaling.HasValue && MediaHelper.IsImage(filetype))
        {
            CreateThumbnail(tempFileActivity, thumbnailWidth, thumbnailHeight, scaling, filetype, url);
        }

        tempFileActivity.Progress = 100;

        tempFileActivity.Save(requestContext);

        tempUploadFile.Filename = tempFileActivity.Filename;
        // Thumbnail stays null when no thumbnail file was produced.
        tempUploadFile.Thumbnail = tempFileActivity.Thumbnail != null ? url.Content(tempFileActivity.Thumbnail)  : null;
        tempUploadFile.Mimetype = filetype.Mimetype;
        tempUploadFile.TempFileKey = requestContext.EncryptedKey().Get(tempFileActivity.Id);
        tempUploadFile.File = tempFileActivity.TemporaryFile;
        tempUploadFile.filetype = filetype;
        tempUploadFile.State = TemporaryUploadedFileStatus.Ok;
    }

    /// <summary>
    /// Records size and scaling on the activity, then renders a JPEG thumbnail from the file type's
    /// DefaultThumbnail when it has one, else from the uploaded file. Negative sizes are clamped,
    /// so a width of -20 is stored as 0.
    /// </summary>
    protected virtual void CreateThumbnail(TempFileInfoActivity tempFileActivity, int thumbnailWidth, int thumbnailHeight, ThumbnailScaling? scaling, FileType filetype, Microsoft.AspNetCore.Mvc.IUrlHelper url)
    {
        tempFileActivity.ThumbnailWidth = Math.Max(0, thumbnailWidth);
        tempFileActivity.ThumbnailHeight = Math.Max(0, thumbnailHeight);
        tempFileActivity.ThumbnailScale = scaling ?? default(ThumbnailScaling);

        var thumbnail = MediaHelper.CreateThumbnail(filetype != null && filetype.DefaultThumbnail != null ? filetype.DefaultThumbnail : tempFileActivity.TemporaryFile, QuaraNo.Common.Mimetypes.Image.Jpg, tempFileActivity.ThumbnailScale, tempFileActivity.ThumbnailWidth.Value, tempFileActivity.ThumbnailHeight.Value);

        // The thumbnail path and URL are stored only if a file was produced; otherwise the
        // activity keeps its size settings but gets no thumbnail.
        if (thumbnail != null && thumbnail.Exists)
        {
            tempFileActivity.ThumbnailFile = thumbnail.FullName;
            tempFileActivity.Thumbnail = url.Content(thumbnail);
        }
    }
}
