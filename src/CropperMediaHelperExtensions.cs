/*
 * Crops an image file into a destination file of the requested image type. A missing source or a
 * non-image output type returns false before anything is written. It throws when the destination
 * directory is missing and PathHelpers.DirectoryExists also reports false. Otherwise it returns
 * the converter's result.
 */
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using System;

using System.IO;

namespace QuaraNo.Cms
{
	public static class CropperMediaHelperExtensions
	{
		public static bool CropAndSaveAs(this Media.MediaHelper mediaHelper, FileInfo sourceFile, FileInfo destinationFile, FileType outputMimetype, CropSettings cropper)
		{
			if (!sourceFile.Exists)
				return false;
			if (!mediaHelper.ValidateImageMimetype(outputMimetype))
				return false;
			var dir = destinationFile.Directory;
			if (!dir.Exists && !PathHelpers.DirectoryExists(dir.FullName))
				throw new Exception("Destination directory does not exist, and cant be created");
			return mediaHelper.ImageConversionHelper.CropArea(sourceFile, outputMimetype, destinationFile, cropper);
		}
	}
}
