/*
 * Holds the state of one uploaded temporary file as an activity stored under the TempFileUpload
 * label. Names, size, MIME type string and thumbnail details form the serialized JSON, while
 * FileType, NormalizedName and TemporaryFile are excluded and rebuilt or defaulted in memory.
 * Create builds an instance from a file on disk. FetchByKey turns an encrypted request key into a
 * stream id and loads that row for the request's account. CleanUpTempFiles deletes files in the
 * upload folder that are older than the session timeout.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Common.Formatting;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Activities
{
    [ActivityLabel("TempFileUpload")]
    public class TempFileInfoActivity : ActivityBase<TempFileInfoActivity>
    {
        private FileType _filetype = null;
        private FileInfo _TemporaryFile = null;

        public string Filename { get; set; }
        public string OriginalName { get; set; }
        public string TemporaryFullname { get; set; }
        public long Size { get; set; }
        public string Mimetype { get; set; }
        public string Thumbnail { get; set; }
        public bool? Handled { get; set; }
        public int? ThumbnailWidth { get; set; }
        public int? ThumbnailHeight { get; set; }
        public ThumbnailScaling ThumbnailScale { get; set; }
        public string ThumbnailFile { get; set; }

        /// <summary>
        /// Derived from the file on disk on first read and kept for the life of this object; it is
        /// not taken from the Mimetype string.
        /// </summary>
        [IgnoreDataMember]
        public FileType FileType => _filetype ??= TemporaryFile.MimeType();

        /// <summary>
        /// Not serialized, so an instance read back from the stream has true here whatever value
        /// was given to Create.
        /// </summary>
        [IgnoreDataMember]
        public bool NormalizedName { get; set; } = true;

        [IgnoreDataMember]
        public FileInfo TemporaryFile
        {
            get
            {
                // Built lazily from TemporaryFullname, which is the part that survives
                // serialization; it stays null when that name is empty.
                if (_TemporaryFile == null && !string.IsNullOrEmpty(TemporaryFullname))
                {
                    _TemporaryFile = new FileInfo(TemporaryFullname);
                }

                return _TemporaryFile;
            }
            private set
            {
                _TemporaryFile = value; 
            }
        }

        /// <summary>
        /// Create Temporary fileinfo to upload file
        /// </summary>
        public static TempFileInfoActivity Create(FileInfo file, FileType mimetype, string uploadedFilename, bool normalizeFilename)
        {
            // A null or nonexistent file yields null instead of an exception.
            if (file != null && file.Exists)
            {
                // The uploaded name wins over the name on disk. When the mimetype argument is
                // null, the type is derived from the file itself.
                var originalName = (uploadedFilename ?? file.Name).NormalizeResponse();

                return new TempFileInfoActivity()
                {
                    NormalizedName = normalizeFilename,
                    TemporaryFile = file,
                    TemporaryFullname = file.FullName,
                    Mimetype = (mimetype ?? file.MimeType())?.ToString(),
                    Size = file.Length,
                    Filename = normalizeFilename ? NormalizeFilename(originalName) : originalName,
                    OriginalName = originalName
                };
            }

            return null;
        }

        /// <summary>
        /// Normalize a string for markdown filename.
        /// </summary>
        public static string NormalizeFilename(string filename)
        {
            return Normalize.NormalizeFilenameForMarkdown(filename);
        }

        public static TempFileInfoActivity FetchByKey(CmsRequestContext requestContext, EntityHelper helper, string key)
        {
            // The key is decrypted into a stream id; the lookup is then made with the request's
            // account.
            var id = requestContext.EncryptedKey().Retrieve<uint?>(key);

            // A key that yields no id throws before any database access.
            if (!id.HasValue)
                throw new Exception("Invalid key");

            return Fetch(helper, requestContext.Account, id.Value);
        }

        public static void CleanUpTempFiles(CmsRequestContext requestContext)
        {
            var logger = requestContext.GetService<ILogger<TempFileInfoActivity>>();
            var setting = requestContext.Settings();
            var mediaHelper = requestContext.GetService<MediaHelper>();

            // Remove all uploaded files older than the session timeout
            var now = DateTime.Now;
            // Example: a 1200-second timeout read at 12:00 gives a cutoff of 11:40, and only files
            // created before 11:40 are removed. The default timeout applies when the setting is
            // null.
            var timeoutDt = now.AddSeconds(-1 * (setting.SessionTimeout ?? CommonSettingsHelper.DefaultSessionTimeout));
            var tempPaths = new List<string>
            {
                requestContext.ApplicationInfo().TemporaryUploadFilePath
            };
            foreach (var tempPath in tempPaths)
            {
                // A missing upload folder is skipped rather than treated as an error.
                if(Directory.Exists(tempPath))
                {
                    foreach (var file in Directory.GetFiles(tempPath)
                        .Select(f => new FileInfo(f))
                        .Where(fi => fi.Exists && fi.CreationTime < timeoutDt))
                    {
                        // Media cache entries are cleared before the file itself is deleted. A
                        // failure on one file is logged both to the logger and to the application
                        // log, and the loop continues with the next file.
                        try
                        {
                            mediaHelper.ClearCacheForFile(file);
                            mediaHelper.DeleteFromCache(file);
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                            var message = $"Exception on deleting tempfile {file.FullName} ({ex.Message})";
                            logger.LogError(ex, message);
                            requestContext.Logging().Log("CleanUpTempFiles", message, ApplicationLoggingLevel.Error);
                        }
                    }
                }
            }
        }
    }
}
