/*
 * Holds the media and cache settings. Each attribute pairs a property with an app setting key and
 * a default, and the configuration is handed to SettingsHelperBase.
 */
using QuaraNo.Common;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Media
{
    public class MediaSettingsHelper : SettingsHelperBase
    {
        #region Application Settings Attributes
        [ConfigurationSetting(AppSetting = "path_cache_private", DefaultValue = "./cache")]
        public string CachePathPrivate { get; protected set; }

        [ConfigurationSetting(AppSetting = "path_cache_public", DefaultValue = "cache")]
        public string CachePathPublic { get; protected set; }

        /// <summary>
        /// The virtual root that MediaHelper puts in front of the paths it returns for copies.
        /// </summary>
        [ConfigurationSetting(AppSetting = "path_cache_virtual", DefaultValue = "~/cache")]
        public string CachePathPublicVirtual { get; protected set; }

        [ConfigurationSetting(AppSetting = "media_files", DefaultValue = "media")]
        public string MediaFiles { get; protected set; }

        [ConfigurationSetting(AppSetting = "cache_timeout_static_files", DefaultValue = null)]
        public int? CacheTimeoutStaticFiles { get; protected set; }

        /// <summary>
        /// Defaults to 365 when the setting is absent.
        /// </summary>
        [ConfigurationSetting(AppSetting = "ttl_cached_in_days", DefaultValue = 365)]
        public int? TtlCachedInDays { get; protected set; }
        #endregion
        #region Local properties
        /// <summary>
        /// A plain field with no setting key behind it; MediaHelper resolves it against the private
        /// storage path.
        /// </summary>
        public string FileCachePath = "./FileCache";

        /// <summary>
        /// Starts as true and has no setting key.
        /// </summary>
        public bool KeepMediaFilesPrivate { get; set; } = true;
        #endregion
        #region Constructor
        public MediaSettingsHelper(Microsoft.Extensions.Configuration.IConfiguration configuration) : base(configuration) { }
        #endregion
    }
}
