/*
 * Turns an uploaded stream or an existing file into a temporary file in the application's upload
 * directory and records it as a finished activity. The FileInfo overloads open the source
 * read-only and pass the stream to the stream overload. That overload checks the file type against
 * the database, copies the bytes into a freshly named file, and then saves the activity through
 * the same entity helper.
 */
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Media;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm.Entities;
using System;
using System.IO;

namespace QuaraNo.Cms
{
	public class CmsTemporaryFileService
	{
		public readonly CmsApplicationInfo ApplicationInfo;

		public readonly MimetypeHelper MimetypeHelper;

		public CmsTemporaryFileService(CmsApplicationInfo applicationInfo, MimetypeHelper mimetypeHelper)
		{
			ApplicationInfo = applicationInfo;
			MimetypeHelper = mimetypeHelper;
		}

		/// <summary>
		/// The generated name keeps only the extension of originalFilename, for example .png from
		/// photo.png. The upload directory is checked before the FileInfo is built.
		/// </summary>
		public virtual FileInfo CreateTempfileFromOriginal(ref string originalFilename)
		{
			var dir = ApplicationInfo.TemporaryUploadFilePath;
			var filename = PathHelpers.GetTempFileName(Path.GetExtension(originalFilename));
			PathHelpers.DirectoryExists(dir);
			return PathHelpers.FileInfo(dir, filename);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(CmsRequestContext requestContext, Stream fileStream, FileType streamFileType, string originalFilename)
		{
			return CreateTemporaryFileActivity(requestContext, fileStream, streamFileType, originalFilename, true);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(CmsRequestContext requestContext, Stream fileStream, FileType streamFileType, string originalFilename, bool normalizeFilename)
		{
			using (var entityHelper = EntityHelper.Create())
			{
				this.MimetypeHelper.ValidateMimetypeInDB(entityHelper, streamFileType);
				var dest = CreateTempfileFromOriginal(ref originalFilename);

				using (FileStream writeTo = File.Create(dest.FullName))
				{
					fileStream.CopyTo(writeTo);
				}

				// The FileInfo was created before the file existed, so it is refreshed after the
				// writer has closed in order to report the written length.
				dest.Refresh();

				var tempFile = TempFileInfoActivity.Create(dest, streamFileType, originalFilename, normalizeFilename);
				// Progress is set to 100 because the copy has already finished synchronously
				// above.
				tempFile.Progress = 100;
				tempFile.Save(entityHelper, requestContext);

				return tempFile;
			}
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(CmsRequestContext requestContext, FileInfo file, FileType fileFileType, string originalFilename)
		{
			return CreateTemporaryFileActivity(requestContext, file, fileFileType, originalFilename, true);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(CmsRequestContext requestContext, FileInfo file, FileType fileFileType, string originalFilename, bool normalizeFilename)
		{
			var ioHelper = requestContext.GetService<IOHelper>();
			using (FileStream fileStream = File.OpenRead(file.FullName))
			{
				return CreateTemporaryFileActivity(requestContext, fileStream, fileFileType, originalFilename, normalizeFilename);
			}
		}
	}
}
