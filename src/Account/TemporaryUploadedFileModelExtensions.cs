/*
 * Resolves a temporary uploaded file reference to its stored activity or file. The file key is
 * turned into an upload id through the request's encrypted-key helper, and that id is then fetched
 * for the current account. A failure at any step throws TemporaryUploadedFileActivityException.
 */
using System;
using System.IO;

using QuaraNo.Cms.Account;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Models;
using QuaraNo.Common.Uri;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Account;

public class TemporaryUploadedFileActivityException : Exception
{
	public TemporaryUploadedFileActivityException()
		: base()
	{
	}
}

public static class TemporaryUploadedFileModelExtensions
{
	public static FileInfo GetFileInfo(this TemporaryUploadedFileModel tmpFile, CmsRequestContext requestContext)
	{
		// A null file model, or a request without an account, is rejected before any lookup
		// starts.
		if (tmpFile == null || requestContext.Account == null)
			throw new NullReferenceException();

		TempFileInfoActivity tmpFileActivity;
		uint? tmpUploadFileId;
		// If Retrieve yields no id for the key, the lookup stops here.
		if ((tmpUploadFileId = requestContext.EncryptedKey().Retrieve<uint?>(tmpFile.TempFileKey)) == null)
			throw new TemporaryUploadedFileActivityException();

		tmpFileActivity = TempFileInfoActivity.Fetch(requestContext.Account, tmpUploadFileId.Value);

		if (tmpFileActivity == null)
			throw new TemporaryUploadedFileActivityException();

		// Unlike GetActivity, this method also requires the temporary file to still exist.
		if (tmpFileActivity.TemporaryFile.Exists == false)
			throw new TemporaryUploadedFileActivityException();

		return tmpFileActivity.TemporaryFile;
	}

	public static TempFileInfoActivity GetActivity(this TemporaryUploadedFileModel tmpFile, CmsRequestContext requestContext)
	{
		if (tmpFile == null || requestContext.Account == null)
			throw new NullReferenceException();

		TempFileInfoActivity tmpFileActivity;
		uint? tmpUploadFileId;
		if ((tmpUploadFileId = requestContext.EncryptedKey().Retrieve<uint?>(tmpFile.TempFileKey)) == null)
			throw new TemporaryUploadedFileActivityException();

		tmpFileActivity = TempFileInfoActivity.Fetch(requestContext.Account, tmpUploadFileId.Value);

		if (tmpFileActivity == null)
			throw new TemporaryUploadedFileActivityException();

		return tmpFileActivity;
	}
}
