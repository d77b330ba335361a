/*
 * Adds FileInfo extension methods for mimetype detection, copying, thumbnails and resizing. They
 * delegate to the static MediaHelper and MimetypeDetectionHelper fields, which must be assigned
 * before use. Missing files give null, except in ResizeAndSaveAs, which throws. The Thumbnail
 * overloads fill in defaults and funnel into one method.
 */
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Cms.Media;

namespace QuaraNo.Cms.Mimetype
{
    public static class FileInfoExtension
    {
        /// <summary>
        /// Static and shared by all callers; null until something assigns it.
        /// </summary>
        public static MediaHelper MediaHelper;
        public static MimetypeDetectionHelper MimetypeDetectionHelper;

        public static FileType? MimeType(this FileInfo file)
        {
            // A null or missing file yields null without calling detection.
            if(file!=null && file.Exists)
            {
                return MimetypeDetectionHelper.FindMimetype(file);
            }
            return null;
        }

        public static string? CreateCopy(this FileInfo file)
        {
            if (!file.Exists)
            {
                return null;
            }

            return MediaHelper.CreateCopy(file);
        }

        public static string? CreateCopy(this FileInfo file, string filenameToUse)
        {
            if (!file.Exists)
            {
                return null;
            }

            return MediaHelper.CreateCopy(file, filenameToUse);
        }

        public static string? CreateCopy(this FileInfo file, FileType fileMimetype, ThumbnailScaling scaling, int x, int y)
        {
            if (!file.Exists)
            {
                return null;
            }
            // A null type triggers detection from the file itself.
            if (fileMimetype == null)
            {
                fileMimetype = file.MimeType();
            }

            return MediaHelper.CreateCopy(file, fileMimetype, scaling, x, y);
        }

        /// <summary>
        /// The shorter overloads default gravity to Center and quality to null, then pass to the
        /// full method.
        /// </summary>
        public static FileInfo? Thumbnail(this FileInfo? file, ThumbnailScaling scaling, int x, int y) =>
            Thumbnail(file, null, scaling, null, x, y);

        public static FileInfo? Thumbnail(this FileInfo? file, FileType? overrideFileType, ThumbnailScaling scaling, int x, int y) =>
            Thumbnail(file, overrideFileType, scaling, ImageGravity.Center, x, y);

        public static FileInfo? Thumbnail(this FileInfo? file, ThumbnailScaling scaling, ImageGravity? gravity, int x, int y) =>
            Thumbnail(file, null, scaling, gravity ?? ImageGravity.Center, x, y);

        public static FileInfo? Thumbnail(this FileInfo? file, FileType? overrideFileType, ThumbnailScaling scaling, ImageGravity? gravity, int x, int y) =>
            Thumbnail(file, overrideFileType, scaling, gravity, x, y, null);

        public static FileInfo? Thumbnail(this FileInfo? file, FileType? overrideFileType, ThumbnailScaling scaling, ImageGravity? gravity, int x, int y, ImageQuality? quality)
        {
            if (file == null || !file.Exists)
            {
                return null;
            }

            // An override type skips detection.
            var fileMetype = overrideFileType ?? file.MimeType();

            // Without a type, or with a type that has no DefaultThumbnail, the thumbnail is made
            // from the file itself.
            if (fileMetype == null || fileMetype.DefaultThumbnail == null)
            {
                return MediaHelper.CreateThumbnail(file, fileMetype, scaling, gravity ?? ImageGravity.Center, x, y, quality);
            }


            // Otherwise the type's DefaultThumbnail image is scaled instead of the file, so every
            // file of that type gets the same picture.
            return MediaHelper.CreateThumbnail(fileMetype.DefaultThumbnail, fileMetype, scaling, gravity ?? ImageGravity.Center, x, y, quality);
            
            
        }

        public static bool ResizeAndSaveAs(this FileInfo file, FileInfo destination, FileType? overrideFileType, ThumbnailScaling scaling, ImageGravity gravity, int x, int y)
        {
            if (!file.Exists)
            {
                // Unlike the other methods here, a missing source throws rather than returning
                // null.
                throw new FileNotFoundException();
            }

            var filetype = overrideFileType ?? file.MimeType();

            return MediaHelper.ResizeAndSaveAs(file, destination, filetype, scaling, gravity, x, y);
        }
    }
}
