/*
 * Gives callers a request-bound way to create temporary upload files. Each overload reads the
 * current entry of the request context stack at the moment of the call. It forwards that entry,
 * with the file arguments unchanged, to the shared temporary file service, which copies the data
 * and saves the activity record.
 */
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Requests;
using QuaraNo.Common.Mimetypes;

using System.IO;

namespace QuaraNo.Cms
{
	public class CmsTemporaryFileContext
	{
		public readonly CmsTemporaryFileService TemporaryFileService;

		public readonly CmsRequestContextStack RequestContextStack;

		public CmsTemporaryFileContext(CmsTemporaryFileService cmsTemporaryFileService, CmsRequestContextStack requestContextStack)
		{
			TemporaryFileService = cmsTemporaryFileService;
			RequestContextStack = requestContextStack;
		}

		/// <summary>
		/// Without a normalize flag the service normalizes the filename by default. The stream is
		/// read from its current position and is not closed here, so the caller keeps ownership of
		/// it.
		/// </summary>
		public virtual TempFileInfoActivity CreateTemporaryFileActivity(Stream fileStream, FileType streamFileType, string originalFilename)
		{
			return this.TemporaryFileService.CreateTemporaryFileActivity(this.RequestContextStack.Current, fileStream, streamFileType, originalFilename);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(Stream fileStream, FileType streamFileType, string originalFilename, bool normalizeFilename)
		{
			return this.TemporaryFileService.CreateTemporaryFileActivity(this.RequestContextStack.Current, fileStream, streamFileType, originalFilename, normalizeFilename);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(System.IO.FileInfo file, FileType fileFileType, string originalFilename)
		{
			return this.TemporaryFileService.CreateTemporaryFileActivity(this.RequestContextStack.Current, file, fileFileType, originalFilename);
		}

		public virtual TempFileInfoActivity CreateTemporaryFileActivity(System.IO.FileInfo file, FileType fileFileType, string originalFilename, bool normalizeFilename)
		{
			return this.TemporaryFileService.CreateTemporaryFileActivity(this.RequestContextStack.Current, file, fileFileType, originalFilename, normalizeFilename);
		}
	}
}
