/*
 * Keeps a LiteDB file index under the private storage folder and deletes aged files from
 * registered cache folders. The constructor opens the index through the base class in
 * PrivateStoragePath combined with FileCachePath. It then registers three cleanup roots, each with
 * a time-to-live in days. Index and file work runs under FileCacheLock with an integer key, which
 * the base class reaches through the LockedExecution overrides. Maintenance walks every indexed
 * node and deletes files older than their root's TTL. It drops index entries whose files are gone
 * or were deleted, records progress in an activity saved through the request context, and finally
 * rebuilds the database.
 */
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using System.Text;
using QuaraNo.Common.Threading;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.ErrorHandling;
using QuaraNo.Common.IO;

namespace QuaraNo.Cms.Media.FileCache
{
    public class CmsMediaHelperFileCacheService : FileCacheHelperBase
    {
        public readonly ILock<CmsMediaHelperFileCacheService, int> FileCacheLock;
        public readonly ICmsExceptionHandler ExceptionHandler;
        public readonly MediaSettingsHelper MediaSettingsHelper;
        public readonly CmsApplicationInfo ApplicationInfo;
        /// <summary>
        /// Cleanup roots in registration order. Maintenance takes the first root that contains the
        /// file, so when roots nest the earlier entry wins.
        /// </summary>
        protected virtual List<CleanupModel> _cleanup { get; set; } = new List<CleanupModel>();

        public CmsMediaHelperFileCacheService(ILogger<CmsMediaHelperFileCacheService> logger, ILock<CmsMediaHelperFileCacheService, int> fileCacheLock, ICmsExceptionHandler exceptionHandler, MediaSettingsHelper settings, CmsApplicationInfo cmsApplicationInfo)
            : base(Normalize(cmsApplicationInfo, settings.FileCachePath), logger)
        {
            FileCacheLock = fileCacheLock;
            ExceptionHandler = exceptionHandler;
            MediaSettingsHelper = settings;
            ApplicationInfo = cmsApplicationInfo;

            // Public cache files live TtlCachedInDays days, or 365 when that is unset. Upload
            // files and system temp files live one day.
            RegisterCleanupPath(PathHelpers.Normalize(ApplicationInfo.PublicCachePath), settings.TtlCachedInDays ?? 365);
            RegisterCleanupPath(PathHelpers.Normalize(ApplicationInfo.TemporaryUploadFilePath), CleanupModel.MaxTimeoutTemporaryFile);
            RegisterCleanupPath(PathHelpers.GetTempPath(), CleanupModel.MaxTimeoutTemporaryFile);
        }
        protected static string Normalize(CmsApplicationInfo applicationInfo, string fileCachePath) => PathHelpers.Normalize(applicationInfo.PrivateStoragePath, fileCachePath);
        
        /// <summary>
        /// Routes the base class's locked index access through FileCacheLock under an integer key,
        /// which is an inode, a node Id or a path hash.
        /// </summary>
        protected override void LockedExecution(int key, Action<CancellationToken> action)
            => FileCacheLock.DefaultWaitForLock(key, action);
        /// <summary>
        /// Same as the overload above, but with an error callback and no cancellation.
        /// </summary>
        protected override void LockedExecution(int key, Action<CancellationToken> action, Action<Exception> onError)
            => FileCacheLock.DefaultWaitForLock(CancellationToken.None, key, action, onError);


        public virtual void WriteFileLocked(int inode, FileInfo original, FileInfo destination)
        {
            // The destination is refreshed before and after the copy so its Exists and Length
            // match the disk. A missing original leaves it untouched, and the copy overwrites an
            // existing destination.
            LockedExecution(inode, (CancellationToken cancellation) =>
            {
                destination.Refresh();
                if (original.Exists)
                {
                    original.CopyTo(destination.FullName, true);
                    destination.Refresh();
                }
            }, (ex) => {
                // Errors go to the exception handler without a request context; nothing is logged
                // when no handler is set.
                ExceptionHandler?.LogException(null, ex);
            });
        }

        public virtual void CallLocked(int inode, Action<CancellationToken> action)
        {
            // Runs the caller's action under the lock for that inode, with no error callback.
            LockedExecution(inode, (CancellationToken cancellation) =>
            {
                action(cancellation);
            });
        }


        public virtual void RegisterCleanupPath(string path, int ttl) => _cleanup.Add(new CleanupModel(path, ttl));

        public class CleanupModel
        {
            /// <summary>
            /// One day, used as the TTL for the upload and system temp folders.
            /// </summary>
            public const int MaxTimeoutTemporaryFile = 1;

            public CleanupModel()
            { }
            public CleanupModel(string path, int ttl)
            {
                BasePath = path;
                TTL = ttl;
            }

            public string BasePath { get; set; }
            public int TTL { get; set; }
        }

        
        public virtual CmsMediaHelperCleanActivity Maintenance(CmsRequestContext requestContext)
        {
            StringBuilder logInfo = new StringBuilder();
            // Progress 1 marks a started run and is saved at once, so the activity is visible
            // before the walk begins. It becomes 100 on success or -1 on failure.
            var model = new CmsMediaHelperCleanActivity() { Progress = 1, Log = string.Empty };
            model.Save(requestContext);

            try
            {
                // Snapshot of the roots, so paths registered during the walk don't change this
                // run.
                var cleanup = _cleanup.ToList();
                // Folders already reported as outside every root. Each appears once in the
                // activity log, though every file in it is still warned about.
                HashSet<string> skippedPath = new HashSet<string>();
                uint deleted = 0;

                foreach (var node in _collection.FindAll())
                {
                    // Nodes without a path are left alone, neither checked nor removed.
                    if (string.IsNullOrEmpty(node.Fullpath))
                    {
                        continue;
                    }

                    var file = PathHelpers.FileInfo(node.Fullpath);
                    bool shouldInvalidateFromCache = false;
                    if (!file.Exists)
                    {
                        // The file is already gone from disk, so only its index entry is removed.
                        shouldInvalidateFromCache = true;
                    }
                    else
                    {
                        // Whole folder names are compared, so a base path doesn't match a sibling
                        // directory whose name starts with the same text.
                        var cleanupModel = cleanup.FirstOrDefault(a => (file.DirectoryName + Path.DirectorySeparatorChar).StartsWith(Path.TrimEndingDirectorySeparator(a.BasePath) + Path.DirectorySeparatorChar));
                        // Files under no registered root are kept both on disk and in the index.
                        if (cleanupModel != null)
                        {
                            // The cut-off is midnight of today minus TTL days. Example: a run at
                            // any hour on day D with TTL 1 gives midnight starting day D-1, so a
                            // file indexed late on D-2 is deleted and one indexed on D-1 is kept.
                            DateTime ageTime = DateTime.Now.Date.AddDays(-1 * cleanupModel.TTL);

                            // The age counts from when the file was indexed, else from its
                            // creation time.
                            if ((node.Created ?? file.CreationTime) < ageTime)
                            {
                                try
                                {
                                    file.Delete();
                                    deleted++;
                                    shouldInvalidateFromCache = true;
                                }
                                catch
                                {
                                    // A file that can't be deleted keeps its index entry and isn't
                                    // counted, so the next run tries again.
                                    Logger.LogWarning($"Can't cleanup file {file.FullName}");
                                }
                            }
                        }
                        else
                        {
                            if (!skippedPath.Contains(file.DirectoryName))
                            {
                                skippedPath.Add(file.DirectoryName);
                                logInfo.AppendLine($"Skipping path: {file.DirectoryName}");
                            }

                            Logger.LogWarning($"Skipping cached file for not being in allowed path: {file.FullName}");
                        }
                    }

                    if (shouldInvalidateFromCache)
                    {
                        // The index entry is removed by node Id, only after the file is missing or
                        // has just been deleted.
                        DeleteFromCache(node);
                    }
                }
                model.Progress = 100;
                model.Deleted = deleted;
                logInfo.AppendLine("Finished");
            }
            catch (Exception ex)
            {
                // An exception ends the walk. Files deleted so far stay deleted, and Deleted is
                // left unset.
                logInfo.AppendLine($"{ex.Message}\n{ex.StackTrace}");
                model.Progress = -1;
                model.Error = ex.Message;

            }
            finally
            {
                // Runs on success and failure alike: the final log and status are saved, then the
                // LiteDB file is rebuilt to reclaim space from removed entries.
                model.Log = logInfo.ToString();
                model.Save(requestContext);
                _db.Rebuild();
            }

            return model;
        }


        /// <summary>
        /// Activity record of one Maintenance run: progress, error, the text log and the count of
        /// deleted files.
        /// </summary>
        [ActivityLabel("CmsMediaHelperClean")]
        public class CmsMediaHelperCleanActivity : ActivityBase<CmsMediaHelperCleanActivity>
        {
            public string Log { get; set; }
            public uint? Deleted { get; set; }
        }
    }
}
