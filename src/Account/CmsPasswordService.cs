/*
 * Provides two account services. The first is a per-type cache of one value per account id,
 * persisted in a LiteDB file under private storage. The second is a password helper that salts,
 * hashes, checks and sets account secrets. Cache writes and invalidations run under a per-account
 * lock tied to the application-stopping token, while reads query the collection directly. The
 * password helper takes salt length and minimum length from CMS settings, and it stores no
 * password that fails its requirement checks.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Exceptions;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.IO;
using QuaraNo.Common.Threading;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Account
{
    public class AccountCacheService<T> : QuaraNo.Common.Caching.ICacheControl where T : class
    {
        public readonly LiteDatabase DB;
        public readonly ILiteCollection<AccountCache<T>> Collection;
        public readonly string CollectionName;
        public readonly string DatabasePath;
        public readonly string CacheName;
        
        public readonly ILock<AccountEntity, uint> AccountEntityLock = null;
        public readonly CancellationToken CancellationToken;

        public AccountCacheService(CmsApplicationInfo applicationInfo, ILock<AccountEntity, uint> accountEntityLock)
        {
            AccountEntityLock = accountEntityLock;
            // Each closed generic T gets its own database file, named from T's friendly name
            // reduced to letters, digits and underscores. The collection inside is always called
            // "cache".
            CacheName = typeof(T).GetFriendlyName().LettersDigitsOnly('_');
            CollectionName = "cache";
            DatabasePath = this.GetDatabasePath(applicationInfo, CollectionName);
            CancellationToken = applicationInfo.ApplicationLifetime.ApplicationStopping;

            PathHelpers.DirectoryExists(DatabasePath);
            DB = new LiteDatabase(new ConnectionString(this.GetConnectionString(DatabasePath,  CacheName + ".db")));

            Collection = DB.GetCollection<AccountCache<T>>(CollectionName);
            // The unique index allows at most one entry per account, which lets GetNode take the
            // first match without ambiguity.
            Collection.EnsureIndex(x => x.FkAccount, true);
        }

        public virtual void Clear()
        {
            Collection.DeleteAll();
        }

        /// <summary>
        /// Ignores collectionName and returns the shared account_cache folder, so every cache
        /// type's file sits in one directory.
        /// </summary>
        protected virtual string GetDatabasePath(CmsApplicationInfo applicationInfo, string collectionName)
        {
            return PathHelpers.Normalize(applicationInfo.PrivateStoragePath, "account_cache");
        }
        /// <summary>
        /// Builds the LiteDB connection string; only the LinuxDocker case adds exclusive mode on
        /// top of upgrade=true.
        /// </summary>
        protected virtual string GetConnectionString(string path, string databaseName)
        {
            string databasePath = PathHelpers.Normalize(path, databaseName);
            var os = OS.Current;

            if (os == OS.RunningOS.LinuxDocker)
            {
                // https://github.com/litedb-org/LiteDB/issues/2377
                // https://www.litedb.org/api/connection-string/
                //      > Linux-based OS (Windows WSL, Docker)
                return $"Filename={databasePath};upgrade=true;mode=Exclusive";
            }

            return $"Filename={databasePath};upgrade=true";
        }
        public virtual void Dispose()
        {
            DB?.Dispose();
        }
        /// <summary>
        /// Removes the account's entry outright without taking the account lock, unlike the update
        /// and invalidate paths.
        /// </summary>
        public virtual void DeleteFromCache(uint fkAccount)
        {
            Collection.DeleteMany(x => x.FkAccount == fkAccount);
        }

        /// <summary>
        /// Returns default (null for the class T) when the account has no entry, and ignores the
        /// Invalidate flag.
        /// </summary>
        protected virtual T GetCache(uint fkAccount)
        {
            var entry = GetNode(fkAccount);
            if (entry == null)
                return default;

            return entry.Cache;
        }
        protected virtual AccountCache<T> GetNode(uint fkAccount)
        {
            return Collection.Find(x => x.FkAccount == fkAccount).FirstOrDefault();
        }
        /// <summary>
        /// Computes a new value and stores it while holding the lock for this account, so
        /// concurrent writers for the same account run one at a time. The value is passed out of
        /// the lock callback through the captured returnValue.
        /// </summary>
        protected virtual T UpdateCacheLocked(uint fkAccount, Func<T> onUpdate)
        {
            T returnValue = default;

            AccountEntityLock.DefaultWaitForLock(CancellationToken, fkAccount, (cancellation)=> {

                var node = GetNode(fkAccount);
                bool newNode = node == null;

                if (node == null)
                    node = new AccountCache<T> { FkAccount = fkAccount };

                // A null onUpdate stores a null cache, which GetCacheOrUpdate treats as a miss on
                // the next call.
                var value = onUpdate?.Invoke();
                returnValue = value;

                node.Cache = value;
                node.UpdateOn = DateTime.Now;
                // Clears any earlier invalidation, because the stored value is now fresh.
                node.Invalidate = null;

                // A new entry is inserted so LiteDB assigns its Id; an existing one is updated in
                // place, keeping the single row per account.
                if (newNode)
                    Collection.Insert(node);
                else
                    Collection.Update(node);

            });

            return returnValue;
        }

        public virtual T Get(uint fkAccount)
        {
            return GetCache(fkAccount);
        }
        /// <summary>
        /// Returns the stored value unless it is missing or flagged invalid. For example, an entry
        /// with Invalidate == true causes onUpdate to run, its result to be stored with the flag
        /// cleared, and that result to be returned.
        /// </summary>
        public virtual T GetCacheOrUpdate(uint fkAccount, Func<T> onUpdate)
        {
            var node = GetNode(fkAccount);
            var value = node?.Cache;

            if (value == null || node.Invalidate == true)
                return UpdateCacheLocked(fkAccount, onUpdate);

            return node?.Cache;
        }

        public virtual T UpdateCache(uint fkAccount, T value)
        {
            return UpdateCacheLocked(fkAccount, () => value);
        }

        /// <summary>
        /// Marks the entry stale instead of deleting it. Get still returns the old value; only
        /// GetCacheOrUpdate recomputes. A missing entry is left alone.
        /// </summary>
        public virtual void InvalidateCache(uint fkAccount)
        {
            AccountEntityLock.DefaultWaitForLock(CancellationToken, fkAccount, (cancellation) => {

                var node = GetNode(fkAccount);
                if (node != null)
                {
                    node.Invalidate = true;
                    Collection.Update(node);
                }
            });
        }
        public virtual void InvalidateCache()
        {
            // Takes a snapshot of all account keys first, then invalidates each one under its own
            // lock instead of holding one lock for the whole set.
            var fkAccounts = Collection.FindAll().Select(c => c.FkAccount.Value).ToList();
            foreach (uint fkAccount in fkAccounts)
                InvalidateCache(fkAccount);
        }

        /// <summary>
        /// ICacheControl Implementation
        /// </summary>
        public void ForceUpdate()
        {
            // Only flags every entry; nothing is recomputed until the next GetCacheOrUpdate for
            // each account.
            InvalidateCache();
        }

        /// <summary>
        /// Stored document: Id is the LiteDB key, FkAccount the unique account key, and UpdateOn
        /// the local time of the last write.
        /// </summary>
        public class AccountCache<C>
        {
            public int Id { get; set; }
            public uint? FkAccount { get; set; }
            public DateTime? UpdateOn { get; set; }
            public bool? Invalidate { get; set; }

            public C Cache { get; set; }
        }
    }
    public class AccountPasswordHelper
    {
        public readonly RandomHelper RandomHelper;
        public readonly CmsSettingsHelper CmsSettingsHelper;
        /// <summary>
        /// Exact, case-sensitive matches only, checked by List.Contains.
        /// </summary>
        public readonly List<string> PasswordBlacklist = new List<string>()
        {
            "abcd5fgH",
            "w@lkom12"
        };

        public AccountPasswordHelper(RandomHelper randomHelper, CmsSettingsHelper settingsHelper)
        {
            this.RandomHelper = randomHelper;
            this.CmsSettingsHelper = settingsHelper;
        }

        [Obsolete]
        public virtual bool ValidatePassword(EntityHelper entityHelper, iAccountModel account, string password)
        {
            var entity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == account.Id & AccountFields.IsActive == true);
            // Hashes the stored salt with the candidate password and compares the result to the
            // stored secret with surrounding whitespace trimmed.
            return (entity.Exists() && entity.IsActive && Security.ComputeHash(entity.Salt, password) == entity.Secret.Trim());
        }

        public virtual bool ValidatePassword(AccountEntity account, string password)
        {
            return (account.Exists() && account.IsActive && Security.ComputeHash(account.Salt, password) == account.Secret.Trim());
        }
        public virtual bool ValidatePassword(iAccountModel account, string password)
        {
            // IsActive must be exactly true, so a null or false flag rejects the password before
            // any hashing.
            return (account != null && account.IsActive == true && Security.ComputeHash(account.Salt, password) == account.Secret.Trim());
        }

        /// <summary>
        /// Returns the account's salt and creates and saves one on first use. It returns null when
        /// the account does not exist and throws if saving the new salt fails.
        /// </summary>
        public virtual string GetSalt(EntityHelper entityHelper, uint fkAccount)
        {
            var entity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == fkAccount);
            if (entity.Exists())
            {
                if (string.IsNullOrEmpty(entity.Salt))
                {
                    entity.Salt = CreateSalt();

                    if (entityHelper.Save(entity) == false)
                        throw new Exception("Failed to save entity with new salt");
                }

                return entity.Salt;
            }

            return null;
        }
        protected virtual string CreateSalt()
        {
            return RandomHelper.CreateSalt(CmsSettingsHelper.SaltLength);
        }
        /// <summary>
        /// Returns false without touching storage when the password fails the requirements, the id
        /// is not positive, or the account is missing or inactive.
        /// </summary>
        public virtual bool SetPassword(EntityHelper entityHelper, iAccountModel account, string PlainTextPassword)
        {
            var passwordValidation = ValidatePasswordRequirements(PlainTextPassword);
            if (passwordValidation != PasswordValidation.OK)
                return false;

            if (account.Id > 0)
            {
                AccountEntity entity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Id == account.Id);
                if (entity.Exists() && entity.IsActive)
                {
                    // Every change draws a fresh salt before hashing. It also resets the
                    // failed-login count and clears the forced password-change flag.
                    entity.Salt = CreateSalt();
                    entity.Secret = Security.ComputeHash(entity.Salt, PlainTextPassword);
                    entity.DateModified = DateTime.Now;
                    entity.LoginFailed = null;
                    entity.PasswordChange = false;
                    entity.Save(entityHelper);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks run in a fixed order and the first failure wins. A blacklisted entry that also
        /// lacks required characters therefore reports RequirementsNotMet, not NotAllowed.
        /// </summary>
        public virtual PasswordValidation ValidatePasswordRequirements(string password)
        {
            // Null, empty or whitespace-only input counts as Empty. The length check below uses
            // the untrimmed string, so surrounding spaces count toward the minimum.
            if (string.IsNullOrEmpty((password ?? string.Empty).Trim()))
                return PasswordValidation.Empty;

            if (password.Length < this.CmsSettingsHelper.PasswordMinimumNrCharacters)
                return PasswordValidation.TooShort;

            if (password.ContainsAllPasswordCharacters() == false)
                return PasswordValidation.RequirementsNotMet;

            if (PasswordBlacklist.Contains(password))
                return PasswordValidation.NotAllowed;

            return PasswordValidation.OK;
        }
    }
}
