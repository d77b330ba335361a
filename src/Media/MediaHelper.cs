/*
 * Stores uploaded media files in per-node folders under the media path, and builds derived files
 * (plain copies and resized thumbnails) under the public cache path. Each derived file's folder is
 * built from three parts: the file cache's numeric id for the source, the source's last write
 * time, and a code for the size, scaling, gravity and quality, each written in hex. A changed
 * source or different parameters therefore land in a new folder. Before writing, the code checks
 * whether the destination already exists. Thumbnail writes run under a file cache lock keyed on
 * the source id, and each new file is then indexed through GetCachedNode. Mimetypes come from the
 * cached mimetype table when the media entity names one, and otherwise from detection on the file.
 * ClearCacheForFile drops every derived file of a source at once by deleting its hex id folder.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media.FileCache;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Configuration;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Common.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Application = QuaraNo.Common.Mimetypes.Application;
using File = System.IO.File;

namespace QuaraNo.Cms.Media
{
    public class MediaHelper : ICmsService, ICmsServiceAbout
    {
        public static MediaHelper Instance;
        #region DI
        public readonly ILogger<MediaHelper> Logger;
        public readonly IHostApplicationLifetime ApplicationLifetime;
        public readonly ImageConversionHelper ImageConversionHelper;
        public readonly MediaSettingsHelper Settings;
        public readonly MimetypeDetectionHelper MimetypeDetectionHelper;
        public readonly MimetypeHelper MimetypeHelper;
        public readonly CmsApplicationInfo CmsApplicationInfo;
        /// <summary>
        /// Supplies the numeric ids that name the cache folders, the locked writes, and the cached
        /// nodes with their mimetypes.
        /// </summary>
        public readonly FileCache.CmsMediaHelperFileCacheService FileCache;
        public MediaHelper(ILogger<MediaHelper> logger,
            IHostApplicationLifetime applicationLifetime,
            ImageConversionHelper imageConversionHelper,
            MediaSettingsHelper mediaSettingsHelper,
            MimetypeDetectionHelper mimetypeDetectionHelper,
            CmsApplicationInfo cmsApplicationInfo,
            CmsMediaHelperFileCacheService fileCacheService,
            MimetypeHelper mimetypeHelper)
        {
            Logger = logger;
            Settings = mediaSettingsHelper;
            ImageConversionHelper = imageConversionHelper;
            MimetypeDetectionHelper = mimetypeDetectionHelper;
            CmsApplicationInfo = cmsApplicationInfo;
            ApplicationLifetime = applicationLifetime;
            this.MimetypeHelper = mimetypeHelper;
            this.FileCache = fileCacheService;

            var absoluteCachePath = PathHelpers.Normalize(CmsApplicationInfo.PrivateStoragePath, Settings.FileCachePath);
            var exists = PathHelpers.DirectoryExists(absoluteCachePath);
        }
        #endregion
        #region methods to find the right directory
        /// <summary>
        /// Maps a gravity to a horizontal-then-vertical percentage pair, e.g. North gives "50% 0",
        /// meaning centred and at the top. A null gravity, or any value not listed, gives the
        /// centre "50% 50%".
        /// </summary>
        public virtual string GravityPosition(ImageGravity? gravity)
        {
            return gravity switch
            {
                ImageGravity.North => "50% 0",
                ImageGravity.East => "100% 50%",
                ImageGravity.South => "50% 100%",
                ImageGravity.West => "0 50%",
                _ => "50% 50%"
            };
        }
        public virtual string MediaPath => CmsApplicationInfo.Instance.MediaPath;
        /// <summary>
        /// Media files sit in a folder named after the owning node id, e.g. node 12 with file a.jpg
        /// joins to MediaPath/12/a.jpg.
        /// </summary>
        public virtual string VirtualPath(MediaEntity entity) => PathHelpers.Normalize(MediaPath, entity.FkNode.ToString(), entity.Filename);
        public virtual FileInfo FileInfo(MediaEntity entity) => PathHelpers.FileInfo(MediaPath, entity.FkNode.ToString(), entity.Filename);
        public virtual FileInfo FileInfo(NodeFileModel model) => PathHelpers.FileInfo(MediaPath, model.FkNode.ToString(), model.Filename);
        #endregion

        #region Cache Related Methods
        /// <summary>
        /// Asks the file cache for its existing id for the full path; null means the cache has no
        /// entry for it.
        /// </summary>
        public virtual int? GetFileInode(FileInfo file) => FileCache.GetExistingId(file.FullName);
        public virtual void DeleteFromCache(FileInfo file) => FileCache.DeleteFromCache(file.FullName);
        /// <summary>
        /// Deletes all copies and thumbnails of a source by removing the folder named after its
        /// cache id in hex (id 255 gives folder ff). The cache entry itself is left in place, as
        /// DeleteFromCache is not called.
        /// </summary>
        public virtual void ClearCacheForFile(FileInfo file)
        {
            var inode = GetFileInode(file);
            // Without a cache id there is no folder name to derive, so nothing is deleted.
            if (inode == null)
            {
                return;
            }
            var hexFolder = inode.Value.ToString("x");
            var rootDirectory = PathHelpers.Normalize(CmsApplicationInfo.PublicCachePath, hexFolder);
            // Recursive delete; a file without copies or thumbnails has no folder.
            if (Directory.Exists(rootDirectory))
                Directory.Delete(rootDirectory, true);
        }

        /// <summary>
        /// Gets the cached node of a file, retrying a few times when the file cache fails
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns>the cached node, or null when every attempt failed</returns>
        public virtual CachedNode? GetCachedNode(string fullname)
        {
            // Five attempts in total with no pause between them. Because of the post-decrement,
            // the logged counts run 4, 3, 2, 1, 0, and after the fifth failure the method returns
            // null.
            var retry = 5;
            while (retry-- > 0)
            {
                try
                {
                    return FileCache.GetCachedNode(fullname);
                }
                catch (Exception ex)
                {
                    Logger.LogWarning($"GetCachedNode failed with exception {ex.Message}. Retry count={retry}");
                }
            }
            // Failed
            return null;

        }

        /// <summary>
        /// Puts an uploaded temporary file into the node's media folder under the entity's
        /// filename, overwriting a stored file of the same name.
        /// </summary>
        public virtual void AddFile(MediaEntity media, TempFileInfoActivity tmpFile)
        {
            string directory;
            // If the node folder check fails, the method throws before copying, so the temporary
            // file is left where it is.
            if (!PathHelpers.DirectoryExists(directory = PathHelpers.Normalize(this.MediaPath, media.FkNode.ToString())))
            {
                throw new Exception("Storage path does not exist");
            }
            var file = new FileInfo(Path.Combine(directory, media.Filename));
            // Copy the file to the storage directory; it replaces an old file only once the copy can
            // be made, so a failed copy keeps the stored media
            File.Copy(tmpFile.TemporaryFile.FullName, file.FullName, true);
            // Delete the temporary file
            File.Delete(tmpFile.TemporaryFile.FullName);
        }
        #endregion

        #region CreateCopy methods
        public virtual string? CreateCopy(FileInfo original) => CreateCopy(original, null);
        /// <summary>
        /// Puts an unchanged copy of the source into the public cache and returns its virtual path.
        /// Returns null when the source is missing or when no file exists after the write.
        /// </summary>
        public virtual string? CreateCopy(FileInfo original, string? filenameToUse)
        {
            if (!original.Exists)
            {
                return null;
            }
            var filename = filenameToUse ?? original.Name;
            // The source's cache id names the top folder, which is the same folder
            // ClearCacheForFile deletes.
            var inode = FileCache.GetUniqueID(original.FullName);
            var hexFolder = inode.ToString("x");
            // The write time becomes a number in yyyyMMddHHmmss form, then hex, so a changed
            // source file lands in a new folder and older copies are not served.
            var hexDateFolder = Convert.ToUInt64(original.LastWriteTime.ToString("yyyyMMddHHmmss")).ToString("x");
            // Copies saved under different filenames get separate folders, named from the
            // filename's hash code in hex. That is at least four digits, and a negative hash gives
            // eight.
            var hexWidthFolder = $"{filename.GetHashCode():x4}";
            var fullDirectoryPath = Path.Combine(CmsApplicationInfo.PublicCachePath, hexFolder, hexDateFolder, hexWidthFolder);
            var destinationFile = PathHelpers.FileInfo(fullDirectoryPath, filename);
            // An existing destination is reused as is, so repeated calls for the same source,
            // write time and filename only rebuild the path.
            if (!destinationFile.Exists)
            {
                if (!PathHelpers.DirectoryExists(fullDirectoryPath))
                {
                    throw new Exception("Directory does not exist, and cant be created");
                }
                // The file cache does the write, given the source id along with both files.
                FileCache.WriteFileLocked(inode, original, destinationFile);
                //Refresh to see if the file is there
                destinationFile.Refresh();

                if (!destinationFile.Exists)
                {
                    return null;
                }
                // The copy is indexed too, so the cleanup of the public cache path reaches it.
                GetCachedNode(destinationFile.FullName);
            }
            // The returned path repeats the folder layout under the configured virtual root, e.g.
            // ~/cache/ff/<date hex>/<name hash>/a.jpg with the default setting.
            return Path.Combine(Settings.CachePathPublicVirtual, hexFolder, hexDateFolder, hexWidthFolder, filename);
        }

        /// <summary>
        /// Size and scaling only shape the folder name. The file is written through WriteFileLocked
        /// like the plain copy, under a name that takes the mimetype's first extension.
        /// </summary>
        public virtual string? CreateCopy(FileInfo original, FileType mimetype, ThumbnailScaling scaling, int x, int y)
        {
            if (!original.Exists)
            {
                return null;
            }
            // A null type falls back to detection on the source file.
            if (mimetype == null)
            {
                mimetype = original.MimeType();
            }
            // The base name is kept and the extension replaced, e.g. a.png with a type whose first
            // extension is jpg becomes a.jpg.
            var filename = Path.GetFileNameWithoutExtension(original.Name) + "." + mimetype!.Extensions[0];
            var inode = FileCache.GetUniqueID(original.FullName);
            var hexFolder = inode.ToString("x");
            var hexDateFolder = Convert.ToUInt64(original.LastWriteTime.ToString("yyyyMMddHHmmss")).ToString("x");
            // The size code is x and y as four-digit hex, then the scaling's numeric value, then a
            // fixed "00". For example, x 200, y 100 and a scaling of value 1 give "00c80064100".
            var hexSizeFolder = $"{x:x4}{y:x4}{(int)scaling}{0:x2}";
            var fullDirectoryPath = PathHelpers.Normalize(CmsApplicationInfo.PublicCachePath, hexFolder, hexDateFolder, hexSizeFolder);
            var destinationFile = new FileInfo(PathHelpers.Normalize(fullDirectoryPath, filename));
            if (!destinationFile.Exists)
            {
                if (!PathHelpers.DirectoryExists(fullDirectoryPath))
                {
                    throw new Exception("Directory does not exist, and cant be created");
                }
                FileCache.WriteFileLocked(inode, original, destinationFile);
                //Refresh to see if the file is there
                destinationFile.Refresh();

                if (!destinationFile.Exists)
                {
                    return null;
                }
                // The copy is indexed too, so the cleanup of the public cache path reaches it.
                GetCachedNode(destinationFile.FullName);
            }
            return Path.Combine(Settings.CachePathPublicVirtual, hexFolder, hexDateFolder, hexSizeFolder, filename);
        }
        #endregion

        #region Special handling methods

        /// <summary>
        /// Prefers the mimetype recorded on the entity, looked up in the cached mimetype table. It
        /// falls back to detection on the stored file, and to octet-stream when detection finds
        /// nothing.
        /// </summary>
        public virtual FileType FetchMimetype(MediaEntity entity)
        {
            if (entity.Exists())
            {
                // Entities with no mimetype id, or one not found in the cache, skip to detection.
                if (entity.FkMimetype.HasValue)
                {
                    var mimetype = MimetypeHelper.MimetypeCache.Collection.FirstOrDefault(m => m.Id == entity.FkMimetype);
                    if (mimetype != null)
                    {
                        return MimetypeHelper.Instance.FindMimetypeItem(mimetype.Mimetype);
                    }
                }
            }

            var file = FileInfo(entity);
            return file.MimeType() ?? Application.OctetStream;
        }

        /// <summary>
        /// PDF counts as an image here alongside every type in the image list, so thumbnails are
        /// also attempted for PDFs.
        /// </summary>
        public virtual bool ValidateImageMimetype(FileType fileType)
        {
            return QuaraNo.Common.Mimetypes.Image.List.Contains(fileType) || fileType == Application.PDF;
        }

        /// <summary>
        /// Same rule as ValidateImageMimetype.
        /// </summary>
        public virtual bool IsImage(FileType fileType) => ValidateImageMimetype(fileType);
        #endregion

        #region Create Thumbnail
        /// <summary>
        /// Creates the full path for the supplied paramaters
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="outputMimetype"></param>
        /// <param name="scaling"></param>
        /// <param name="gravity"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public virtual FileInfo SuggestedThumbnailFullPath(FileInfo sourceFile, CachedNode sourceCachedNode, FileType outputMimetype, ThumbnailScaling scaling, ImageGravity gravity, int width, int height)
            => SuggestedThumbnailFullPath(sourceFile, sourceCachedNode, outputMimetype, scaling, gravity, width, height, ImageQuality.Quality60);

        /// <summary>
        /// Creates the full path for the supplied paramaters
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="outputMimetype"></param>
        /// <param name="scaling"></param>
        /// <param name="gravity"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="quality"></param>
        /// <returns></returns>
        public virtual FileInfo SuggestedThumbnailFullPath(FileInfo sourceFile, CachedNode sourceCachedNode, FileType outputMimetype, ThumbnailScaling scaling, ImageGravity gravity, int? width, int? height, ImageQuality quality)
        {
            // Builds the same folder layout as CreateCopy, using the cached node's id in hex for
            // the top folder.
            var hexFolder = sourceCachedNode.Id.ToString("x");
            // The last write time becomes a 14-digit number and then hex, so a changed source gets
            // a new folder and an older thumbnail is not returned.
            var hexDateFolder = Convert.ToUInt64(sourceFile.LastWriteTime.ToString("yyyyMMddHHmmss")).ToString("x");
            // The default gravity adds nothing to the name, so thumbnails with the default gravity
            // keep the shorter name.
            var hexGravity = gravity != default ? $"{(int)gravity:x2}" : null;
            // Quality 60 adds nothing; any other quality is appended as a dash and two hex digits.
            var hexQuality = quality != ImageQuality.Quality60 ? $"-{(int)quality:x2}" : null;
            // A missing width or height is written as -1, which x4 renders as eight f's. For
            // example, width 200, no height and a scaling of value 1 give "00c8ffffffff1".
            var hexSizeFolder = $"{width.GetValueOrDefault(-1):x4}{height.GetValueOrDefault(-1):x4}{(int)scaling}{hexGravity}{hexQuality}";


            // A type with no extensions gets the "bin" extension.
            var fullPath = PathHelpers.Normalize(CmsApplicationInfo.PublicCachePath, hexFolder, hexDateFolder, hexSizeFolder, Path.GetFileNameWithoutExtension(sourceFile.Name) + "." + (outputMimetype.Extensions.FirstOrDefault() ?? "bin"));

            return new FileInfo(fullPath);
        }

        /// <summary>
        /// Uses the default gravity and, through the next overload, the default quality.
        /// </summary>
        public virtual FileInfo? CreateThumbnail(FileInfo original, FileType mimetype, ThumbnailScaling scaling, int width, int height)
            => CreateThumbnail(original, mimetype, scaling, default(ImageGravity), width, height);

        /// <summary>
        /// Creates the local FileInfo of a Thumbnail image, and optionaly saves the thumbnail to disk if it doesn't exist
        /// </summary>
        /// <returns></returns>
        public virtual FileInfo? CreateThumbnail(FileInfo sourceFile, FileType outputMimetype, ThumbnailScaling scaling, ImageGravity gravity, int? width, int? height)
            => CreateThumbnail(sourceFile, outputMimetype, scaling, gravity, width, height, null);

        /// <summary>
        /// Creates the local FileInfo of a Thumbnail image, and optionaly saves the thumbnail to disk if it doesn't exist
        /// </summary>
        /// <returns></returns>
        public virtual FileInfo? CreateThumbnail(FileInfo sourceFile, FileType? outputMimetype, ThumbnailScaling? scaling, ImageGravity? gravity, int? width, int? height, ImageQuality? quality)
        {
            // A missing source returns null before the file cache is touched.
            if (!sourceFile.Exists) return null;
            // GetCachedNode retries up to five times; its id names the folder and keys the lock.
            var sourceCachedNode = GetCachedNode(sourceFile.FullName);
            if (sourceCachedNode == null) return null; // the file cache failed on every retry
            if (outputMimetype == null)
            {
                // Without a requested type, the output keeps the source's type: first the cached
                // node's mimetype, then detection on the file.
                outputMimetype = sourceCachedNode.Mimetype.HasValue ? MimetypeDetectionHelper.FindMimetypeItem(sourceCachedNode.Mimetype.Value) : sourceFile.MimeType();
            }

            // Only image and PDF output types are produced; any other type returns null without
            // writing.
            if (!ValidateImageMimetype(outputMimetype!))
            {
                return null;
            }

            // Null scaling and gravity take their enum defaults and null quality becomes 60,
            // matching the values that SuggestedThumbnailFullPath leaves out of the name.
            var destination = SuggestedThumbnailFullPath(sourceFile, sourceCachedNode, outputMimetype, scaling.GetValueOrDefault(), gravity.GetValueOrDefault(), width, height, quality ?? ImageQuality.Quality60);

            // We need to create this Thumbnail
            if (!destination.Exists)
            {
                // A path whose directory is null gets no thumbnail written; an exception is thrown
                // instead.
                if (destination.Directory == null)
                {
                    throw new Exception("No directory provided for thumbnail");
                }
                if (!PathHelpers.DirectoryExists(destination.Directory.FullName))
                {
                    throw new Exception("Directory does not exist, and cant be created");
                }

                // Inside the lock on the source id, the destination is checked again. When two
                // requests race, only the first one resizes and the second finds the finished
                // file.
                FileCache.CallLocked(sourceCachedNode.Id, (cancallation) =>
                {
                    destination.Refresh();
                    if (!destination.Exists)
                    {
                        ImageConversionHelper.ResizeImage(sourceFile, outputMimetype!, scaling.GetValueOrDefault(), width, height, null, destination, gravity.GetValueOrDefault(), quality);
                    }
                });
                // Refreshed after the lock so that a file written by another caller, or by this
                // resize, is seen.
                destination.Refresh();
                if (!destination.Exists)
                {
                    return null;
                }
                // Indexes the new thumbnail in the file cache as CreateCopy does for copies.
                GetCachedNode(destination.FullName);
            }
            // Only if the thumbnail exists and has a size can we return it
            if (!(destination?.Exists ?? false) || destination!.Length <= 0)
            {
                // An empty file at the destination is not returned as a thumbnail.
                return null;
            }
            return destination;
        }

        /// <summary>
        /// Resizes to a destination the caller picks rather than the cache layout, with no file
        /// cache lock and no check for an existing destination.
        /// </summary>
        public virtual bool ResizeAndSaveAs(FileInfo sourceFile, FileInfo destinationFile, FileType? outputMimetype, ThumbnailScaling scaling, ImageGravity gravity, int x, int y)
        {
            if (!sourceFile.Exists) return false;
            // Calls the file cache directly, without the retries that GetCachedNode adds.
            var cachedNode = FileCache.GetCachedNode(sourceFile.FullName);
            if (outputMimetype == null)
            {
                // A cached mimetype that resolves to null still falls back to detection on the
                // file.
                outputMimetype = (cachedNode.Mimetype.HasValue ? MimetypeDetectionHelper.FindMimetypeItem(cachedNode.Mimetype.Value) : null) ?? sourceFile.MimeType();
            }
            if (!ValidateImageMimetype(outputMimetype))
            {
                return false;
            }

            var directory = destinationFile.Directory;
            if (directory != null && !directory.Exists)
            {
                // A missing destination directory goes through PathHelpers.DirectoryExists, and a
                // false result throws.
                if (!PathHelpers.DirectoryExists(directory.FullName)) throw new Exception("Directory does not exist, and cant be created");
            }

            return ImageConversionHelper.ResizeImage(sourceFile, outputMimetype, scaling, x, y, null, destinationFile, gravity);
        }



        /// <summary>
        /// Creates a thumbnail from a media entity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="scaling"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public virtual FileInfo? Thumbnail(MediaEntity entity, ThumbnailScaling scaling, int x, int y)
            => Thumbnail(entity, null, scaling, x, y);

        /// <summary>
        /// Creates a thumbnail from a media entity
        /// </summary>
        /// <returns></returns>
        public virtual FileInfo? Thumbnail(MediaEntity entity, FileType? overrideFileType, ThumbnailScaling scaling, int x, int y)
            => Thumbnail(entity, overrideFileType, scaling, entity.ThumbnailGravity.GetValueOrDefault(), x, y);

        /// <summary>
        /// Creates a thumbnail from a media entity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="scaling"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public virtual FileInfo? Thumbnail(MediaEntity entity, FileType? overrideFileType, ThumbnailScaling scaling, ImageGravity gravity, int x, int y)
        {
            // Returns null when the entity does not exist or its file is missing from the node
            // folder.
            if (!entity.Exists()) return null;
            var file = FileInfo(entity);
            FileType? fileType = null;
            if (!file.Exists) return null;
            if (overrideFileType != null)
            {
                fileType = overrideFileType;
            }
            else if (entity.FkMimetype.HasValue)
            {
                // A mimetype id not found in the cache leaves the type null, so CreateThumbnail
                // falls back to the cached node or detection.
                var mimetypeEntity = MimetypeHelper.MimetypeCache.Collection.FirstOrDefault(m => m.Id == entity.FkMimetype!.Value);
                fileType = mimetypeEntity.Exists() ? MimetypeHelper.FindMimetypeItem(mimetypeEntity.Mimetype) : null;
            }
            else
            {
                fileType = null;
            }
            // Quality is not passed, so the thumbnail uses quality 60.
            return CreateThumbnail(file, fileType, scaling, gravity, x, y);
        }

        #endregion

        #region Url Creation Methods
        public virtual string YouTubeVideoUrl(string id)
        {
            // Builds a watch link with the id as the v query parameter.
            return String.Format("http://www.youtube.com/watch?v={0}", id);
        }
        public virtual string YouTubeThumbnail(string id, YouTubeThumbnailSize size)
        {
            // The size's enum name in lowercase becomes the image file name under the video id.
            return String.Format("http://img.youtube.com/vi/{0}/{1}.jpg", id, size.ToString().ToLower());
        }
        #endregion

        #region ICmsServiceAbout
        public object? CmsAbout(IServiceProvider serviceProvider)
        {
            // Reports the media path and the whole settings object as an anonymous object.
            return new { MediaPath, Settings };
        }
        #endregion
    }
}
