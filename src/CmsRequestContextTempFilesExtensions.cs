/*
 * Retired request-context shortcuts for creating temporary file activities. Each one resolves
 * CmsTemporaryFileContext from the request's services and forwards its arguments. Because Obsolete
 * is marked as an error, any call site fails to compile, and callers must use
 * CmsTemporaryFileService instead.
 */
using System;
using System.IO;
using QuaraNo.Cms.Activities;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms;

public static class CmsRequestContextTempFilesExtensions
{
    /// <summary>
    /// The three-argument stream overload always passes true for normalizing the filename.
    /// </summary>
    [Obsolete("Replace with CmsTemporaryFileService", true)]
    public static TempFileInfoActivity CreateTemporaryFileActivity(this CmsRequestContext requestContext, Stream fileStream, FileType streamFileType, String originalFilename)
        => requestContext.GetService<CmsTemporaryFileContext>().CreateTemporaryFileActivity(fileStream, streamFileType, originalFilename, true);

    [Obsolete("Replace with CmsTemporaryFileService", true)]
    public static TempFileInfoActivity CreateTemporaryFileActivity(this CmsRequestContext requestContext, Stream fileStream, FileType streamFileType, String originalFilename, Boolean normalizeFilename)
        => requestContext.GetService<CmsTemporaryFileContext>().CreateTemporaryFileActivity(fileStream, streamFileType, originalFilename, normalizeFilename);

    /// <summary>
    /// This overload passes no normalize flag, so the context method's own default applies, which
    /// may differ from the stream overload's fixed true.
    /// </summary>
    [Obsolete("Replace with CmsTemporaryFileService", true)]
    public static TempFileInfoActivity CreateTemporaryFileActivity(this CmsRequestContext requestContext, FileInfo file, FileType fileFileType, String originalFilename)
        => requestContext.GetService<CmsTemporaryFileContext>().CreateTemporaryFileActivity(file, fileFileType, originalFilename);

    [Obsolete("Replace with CmsTemporaryFileService", true)]
    public static TempFileInfoActivity CreateTemporaryFileActivity(this CmsRequestContext requestContext, FileInfo file, FileType fileFileType, String originalFilename, Boolean normalizeFilename)
        => requestContext.GetService<CmsTemporaryFileContext>().CreateTemporaryFileActivity(file, fileFileType, originalFilename, normalizeFilename);
}
