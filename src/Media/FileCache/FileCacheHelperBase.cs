/*
 * Stores an index of file paths as CachedNode records in a LiteDB file, giving each file an
 * integer Id and its detected mimetype. A constructor opens or creates the database inside an
 * existing folder and ensures a unique index on Fullpath. Lookups that insert, and all deletes, go
 * through LockedExecution, which a subclass must override; the key is the node Id or the hash of
 * the path. GetCachedNode creates missing entries on demand, the DeleteFromCache overloads remove
 * them, and Dispose closes the database.
 */
using Microsoft.Extensions.Logging;
using LiteDB;
using QuaraNo.Common.IO;
using QuaraNo.Cms.Mimetype;

namespace QuaraNo.Cms.Media.FileCache
{
    public abstract class FileCacheHelperBase : IDisposable
    {
        public const string CollectionName = "filenodes";
        public const string CacheFilename = "cache.db";
        /// <summary>
        /// Set by InitDatabase and SetupCollection; both are null after Dispose.
        /// </summary>
        protected LiteDatabase _db;
        protected ILiteCollection<CachedNode> _collection;
        protected readonly ILogger Logger;

        /// <summary>
        /// Without a logger, every Logger?. call does nothing.
        /// </summary>
        public FileCacheHelperBase(string databasePath): this(databasePath, (ILogger)null)
        {

        }
        public FileCacheHelperBase(string databasePath, ILogger logger)
        {
            Logger = logger;
            
            // Opens the default cache.db inside databasePath, with the filenodes collection.
            InitDatabase(databasePath, CacheFilename, CollectionName);
        }


        public FileCacheHelperBase(string databasePath, string cacheFilename) : this(databasePath, cacheFilename, null)
        {
        }
        public FileCacheHelperBase(string databasePath, string cacheFilename, ILogger logger)
        {
            Logger = logger;
            InitDatabase(databasePath, cacheFilename, CollectionName);
            
        }
        protected virtual void InitDatabase(string databasePath, string cacheFilename, string collectionName)
        {
            Logger?.LogInformation($"InitDatabase called");

            // The folder must already exist; only the database file itself is created here.
            if (!PathHelpers.DirectoryExists(databasePath))
            {
                throw new DirectoryNotFoundException(databasePath);
            }
            var fullName = PathHelpers.Normalize(databasePath, cacheFilename);
            Logger?.LogInformation($"Fullname={fullName}");
            // On Apple systems the file is opened in exclusive mode. In both branches upgrade=true
            // lets LiteDB convert a data file from an older format when it opens.
            if (OS.Current == OS.RunningOS.Apple)
            {
                _db = new LiteDatabase($"Filename={fullName};upgrade=true;mode=Exclusive");
            }
            else
            {
                _db = new LiteDatabase($"Filename={fullName};upgrade=true");
            }

            Logger?.LogInformation($"Get collection and ensure index");
            SetupCollection(collectionName);
            Logger?.LogInformation($"Done setup collection, count={_collection?.Count()}");

        }
        protected virtual ILiteCollection<CachedNode> SetupCollection(string collectionName)
        {
            var collection = _db.GetCollection<CachedNode>(collectionName, BsonAutoId.ObjectId);
            // Unique index: each path can hold only one node, so inserting a second node for the
            // same path fails.
            collection.EnsureIndex(x => x.Fullpath, true);
            return _collection = collection;
        }

        public virtual void Dispose()
        {
            // Locks on the instance so that two concurrent Dispose calls don't both dispose the
            // database.
            lock (this)
            {
                _collection = null;
                _db?.Dispose();
                _db = null;
            }
        }

        /// <summary>
        /// These base versions throw, so a subclass must supply the locking before any lookup or
        /// delete is used.
        /// </summary>
        protected virtual void LockedExecution(int key, Action<CancellationToken> action)
        {
            throw new NotImplementedException();
        }
        protected virtual void LockedExecution(int key, Action<CancellationToken> action, Action<Exception> onError)
        {
            throw new NotImplementedException();
        }

        public virtual void DeleteFromCache(FileInfo file) => DeleteFromCache(file.FullName);

        /// <summary>
        /// Used for deletion of cached data
        /// </summary>
        /// <param name="fullname">Full path of file</param>
        /// <exception cref="ArgumentNullException">If filename isn't set</exception>
        public virtual void DeleteFromCache(string fullname)
        {
            if (string.IsNullOrEmpty(fullname))
            {
                throw new ArgumentNullException(nameof(fullname));
            }

            // Locks on the path's hash code, the same key GetCachedNode and GetExistingId use, so
            // these calls are serialized for one path. Distinct paths with equal hashes also share
            // that key.
            LockedExecution(fullname.GetHashCode(), (CancellationToken cancellationToken) =>
            {
                _collection.DeleteMany(x => x.Fullpath == fullname);
            });

        }

        public virtual void DeleteFromCache(CachedNode node)
        {
            // Rejects a null node. The lock key here is the node Id, not the path hash.
            if (node?.Id == null) 
                throw new ArgumentNullException(nameof(node));

            LockedExecution(node.Id, (CancellationToken cancellationToken) =>
            {
                _collection.Delete(node.Id);
            });
        }

        public virtual int? GetExistingId(string fullname)
        {
            if (string.IsNullOrEmpty(fullname))
            {
                throw new ArgumentNullException(nameof(fullname));
            }
            CachedNode cacheNode = null;
            // Lookup only: unlike GetCachedNode it never inserts, and it returns null for a path
            // that isn't indexed.
            LockedExecution(fullname.GetHashCode(), (CancellationToken Cancallation) =>
            {
                cacheNode = _collection.Find(x => x.Fullpath == fullname).FirstOrDefault();
            });

            return cacheNode?.Id;
        }

        /// <summary>
        /// Used for retrival of caches inode, to use to write out actual file.
        /// </summary>
        /// <param name="fullname">Full path of file</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">If filename isn't set</exception>
        /// <exception cref="CachedNodeDoesntExistException">When file isn't cached..</exception>
        public virtual int GetUniqueID(string fullname) => GetCachedNode(fullname)?.Id ?? throw new CachedNodeDoesntExistException();

        public virtual CachedNode GetCachedNode(string fullname)
        {
            if (string.IsNullOrEmpty(fullname))
            {
                throw new ArgumentNullException(nameof(fullname));
            }
            // Fast path without the lock: a node that already has a mimetype is returned as it is.
            var node = _collection.Find(x => x.Fullpath == fullname).FirstOrDefault();

            if (node?.Mimetype != null)
            {
                return node;
            }

            // Under the lock the lookup is repeated, so two callers racing on a new path insert
            // only one node.
            LockedExecution(fullname.GetHashCode(), (CancellationToken cancellation) => {

                node = _collection.Find(x => x.Fullpath == fullname).FirstOrDefault();

                if (node == null)
                {
                    // A new node gets the detected mimetype and the current time as Created, which
                    // Maintenance uses for age. For a file that doesn't exist the mimetype stays
                    // null, and later calls retry detection.
                    this._collection.Insert(node = new CachedNode() { Fullpath = fullname, Mimetype = new FileInfo(fullname).MimeType()?.eMimeType, Created = DateTime.Now });
                }
                else if (node.Mimetype == null)
                {
                    // An existing node without a mimetype is filled in and saved, keeping its Id
                    // and Created.
                    node.Mimetype = new FileInfo(fullname).MimeType()?.eMimeType;
                    this._collection.Update(node);
                }

            });

            return node;
        }

        protected virtual void AddOrUpdateNode()
        {

        }
    }
}
