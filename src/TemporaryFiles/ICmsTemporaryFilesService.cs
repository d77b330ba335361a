/*
 * Declares turning an uploaded stream into a temporary file model, and updating such a model from
 * a file on disk.
 */
using QuaraNo.Common.Caching;
using QuaraNo.Common.IO;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.TemporaryFiles;
public interface ICmsTemporaryFilesService
{
    TemporaryUploadedFileModel AsTempFile(CmsRequestContext requestContext, QuaraNo.Orm.Entities.EntityHelper entityHelper, Stream stream, string originalFilename);
    void UpdateTempFileModelCreateActivity(CmsRequestContext requestContext, QuaraNo.Orm.Entities.EntityHelper entityHelper, TemporaryUploadedFileModel tempUploadFile, FileInfo tempFile, string originalFilename, bool normalizeFilename);
    /// <summary>
    /// This overload adds thumbnail width and height, an optional scaling mode and a list of
    /// allowed file types.
    /// </summary>
    void UpdateTempFileModelCreateActivity(CmsRequestContext requestContext, QuaraNo.Orm.Entities.EntityHelper helper, TemporaryUploadedFileModel tempUploadFile, FileInfo tempFile, int thumbnailWidth, int thumbnailHeight, QuaraNo.Common.Imaging.ThumbnailScaling? scaling, List<QuaraNo.Common.Mimetypes.FileType> allowedMimetypes, string originalFilename, bool normalizeFilename);

}
