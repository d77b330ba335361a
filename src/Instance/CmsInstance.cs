using System.Security.Cryptography;
using System.Text.Json;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Configuration;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.IO;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Instance
{
    /// <summary>
    /// When serveral instances are running on several machines paralel, we must know which instance does what.
    /// </summary>
    public class CmsInstance : ICmsInstance
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CmsInstance"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="applicationInfo">The application information.</param>
        public CmsInstance(CmsSettingsHelper settings, CmsApplicationInfo applicationInfo) {
            Settings = settings;
            ApplicationInfo = applicationInfo;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Resets the instance.
        /// </summary>
        public void ResetInstance() {
            // Locks on the type, shared by every CmsInstance object. The next read of Instance
            // registers again.
            lock (typeof(InstanceModel)) {
                _instance = null;
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The cms settings helper
        /// </summary>
        public readonly CmsSettingsHelper Settings;
        /// <summary>
        /// The cms application information
        /// </summary>
        public readonly CmsApplicationInfo ApplicationInfo;
        #endregion

        #region Manage

        InstanceModel? _instance = null;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        protected virtual InstanceModel Instance {
            get {
                // Double-checked locking, so registration runs once even with concurrent first
                // reads.
                if (_instance == null) {
                    lock (typeof(InstanceModel)) { // do not use 'this' as worker
                        if (_instance == null) {

                            Guid guid = GetInstanceGuid();
                            _instance = RegisterAsInstance(guid);
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        public virtual Guid Current => Instance.Current;

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public virtual uint? Id => Instance.Id;

        /// <summary>
        /// Gets the hostname.
        /// </summary>
        /// <value>
        /// The hostname.
        /// </value>
        public virtual string? Hostname => Instance.Hostname;

        /// <summary>
        /// Gets the startup.
        /// </summary>
        /// <value>
        /// The startup.
        /// </value>
        public virtual DateTime Startup => Instance.Startup;

        /// <summary>
        /// Gets the fk mutation startup.
        /// </summary>
        /// <value>
        /// The fk mutation startup.
        /// </value>
        public virtual uint? FkMutationStartup => Instance.FkMutationStartup;

        /// <summary>
        /// Gets the instance identifier
        /// </summary>
        /// <returns>Guid</returns>
        /// <exception cref="System.Exception">Path {path} not available</exception>
        protected virtual Guid GetInstanceGuid() {
            // Lookup order: configured InstanceID, then the stored file, then a newly generated
            // GUID.
            string instanceString = Settings.InstanceID;
            Guid instanceGuid;

            if (!string.IsNullOrEmpty(instanceString) && Guid.TryParse(instanceString, out instanceGuid)) {
                return instanceGuid;
            }

            instanceString = LoadFromPrivateCache();
            if (!string.IsNullOrEmpty(instanceString) && Guid.TryParse(instanceString, out instanceGuid)) {
                return instanceGuid;
            }

            // The new GUID is written to the file, so the next start finds the same identity.
            SaveToPrivateCache(instanceGuid = Guid.NewGuid());

            return instanceGuid;
        }

        /// <summary>
        /// Privates the cache full name.
        /// </summary>
        /// <returns>string</returns>
        /// <exception cref="System.Exception">Path {path} not available</exception>
        protected virtual string PrivateCacheFullName() {
            // The instance directory must already exist; it is never created here, and a missing
            // directory throws.
            string path = PathHelpers.Normalize(ApplicationInfo.PrivateStoragePath, "instance");
            if (!PathHelpers.DirectoryExists(path))
                throw new Exception("Path " + path + " not available");
            return PathHelpers.Normalize(path, "instance.json");
        }

        /// <summary>
        /// Loads from private cache.
        /// </summary>
        /// <returns>string</returns>
        protected virtual string? LoadFromPrivateCache() {
            string fullName = PrivateCacheFullName();

            if (!File.Exists(fullName)) {
                return null;
            }

            return File.ReadAllText(fullName);
        }

        /// <summary>
        /// Saves to private cache.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        protected virtual void SaveToPrivateCache(Guid guid) {
            string fullName = PrivateCacheFullName();

            File.WriteAllText(fullName, guid.ToString());
        }

        /// <summary>
        /// Gets the hostname.
        /// </summary>
        /// <returns>System.String.</returns>
        protected virtual string GetHostname() {
            // The HOSTNAME environment variable takes precedence over the machine name.
            return Environment.GetEnvironmentVariable("HOSTNAME") ?? Environment.MachineName;
        }

        /// <summary>
        /// Registers the instance.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>InstanceModel.</returns>
        protected virtual InstanceModel RegisterAsInstance(Guid guid) {
            using (EntityHelper entityHelper = EntityHelper.Create()) {
                
                // find on instance
                CmsInstanceEntity? cmsInstance = entityHelper.FetchEntity<CmsInstanceEntity>(CmsInstanceFields.Instance == guid.ToString());
                // An unknown GUID gets a new row; a known one has its hostname and startup time
                // updated.
                if (cmsInstance == null) {
                    cmsInstance = new CmsInstanceEntity();
                    cmsInstance.Instance = guid.ToString();
                    cmsInstance.DateCreated = DateTime.Now;
                }

                cmsInstance.Hostname = GetHostname().NormalizeResponse(CmsInstanceFields.Hostname);
                cmsInstance.DateStartup = DateTime.Now;
                if (cmsInstance.IsDirty) {
                    // detect if is new
                    bool isNew = cmsInstance.IsNew;
                    cmsInstance.DateModified = DateTime.Now;
                    cmsInstance.Save(entityHelper);

                    // Set tracking last handled startup handled.
                    if (isNew) {
                        // The newest mutation, by descending Id.
                        TrackMutationsEntity trackMutations = entityHelper.FetchEntity<TrackMutationsEntity>(
                            new Query().SetTable(TrackMutationsFields.Table).AddOrder(TrackMutationsFields.Id, OrderByDirection.Descending)
                            );
                        if (trackMutations.Exists()) {
                            // Records the newest mutation as handled by this new instance and as
                            // its startup point. This needs the Id assigned by the save above.
                            new CmsTrackMutationsHandledEntity() {
                                FkMutation = trackMutations.Id,
                                FkInstance = cmsInstance.Id
                            }.Save(entityHelper);
                            cmsInstance.FkMutationStartup = trackMutations.Id;
                            // A second save, because FkMutationStartup is known only after the
                            // instance row has an Id.
                            cmsInstance.Save(entityHelper);
                        }
                    }
                }

                InstanceModel instance = new InstanceModel() {
                    Current = guid,
                    Hostname = cmsInstance.Hostname,
                    Startup = cmsInstance.DateStartup.Value,
                    Id = cmsInstance.Id,
                    FkMutationStartup = cmsInstance.FkMutationStartup,
                };
                return instance;
            }
        }

        /// <summary>
        /// Simple class to store instance information
        /// </summary>
        protected class InstanceModel
        {
            /// <summary>
            /// Gets or sets the id.
            /// </summary>
            /// <value>
            /// The id.
            /// </value>
            public virtual uint? Id { get; set; }

            /// <summary>
            /// Gets or sets the hostname.
            /// </summary>
            /// <value>
            /// The hostname.
            /// </value>
            public virtual string? Hostname { get; set; }

            /// <summary>
            /// Gets or sets the startup.
            /// </summary>
            /// <value>
            /// The startup.
            /// </value>
            public virtual DateTime Startup { get; set; }

            /// <summary>
            /// Gets or sets the fk mutation startup.
            /// </summary>
            /// <value>
            /// The fk mutation startup.
            /// </value>
            public virtual uint? FkMutationStartup { get; set; }

            /// <summary>
            /// Gets or sets the current.
            /// </summary>
            /// <value>
            /// The current.
            /// </value>
            public Guid Current { get; set; }
        }
        #endregion
    }
}
