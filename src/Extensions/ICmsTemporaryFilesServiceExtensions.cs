/*
 * Wraps an existing temporary file in a TemporaryUploadedFileModel, marking the model Failed when
 * the file is null or missing.
 */
using System.IO;
using QuaraNo.Cms.TemporaryFiles;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Extensions;

public static class ICmsTemporaryFilesServiceExtensions
{
    public static TemporaryUploadedFileModel AsTempFile(this ICmsTemporaryFilesService temporaryFilesService, CmsRequestContext requestContext, EntityHelper entityHelper, FileInfo tempFile, string originalFilename)
    {
        // Refresh re-reads the file's state from disk, so Exists reflects the file as it is now
        // rather than a cached value.
        tempFile?.Refresh();
        var result = new TemporaryUploadedFileModel();
        if (tempFile == null || tempFile.Exists == false)
        {
            result.State = TemporaryUploadedFileStatus.Failed;
        }
        else
        {
            // The service fills the model from the file and the original name.
            temporaryFilesService.UpdateTempFileModelCreateActivity(requestContext, entityHelper, result, tempFile, originalFilename, false);
        }
        return result;
    }
}
