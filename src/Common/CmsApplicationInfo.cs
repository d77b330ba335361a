/*
 * Builds the application's runtime description once, at construction. It covers host paths,
 * version data from a version.txt in the content root, a machine-and-profile ID, a runtime hash,
 * and the storage directories the CMS writes to. The constructor resolves values in a fixed order
 * because later paths are built from earlier ones: public cache and private storage come first,
 * then the upload, avatar and media folders inside them. Each folder name passes through
 * FirstValue to pick a configured name or a default, then FixPathAndCheckDirectory to join it to
 * its base. The Create* and path helpers are virtual, so a subclass can relocate any folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using QuaraNo.Cms.CSP;
using QuaraNo.Cms.Media;
using Microsoft.Extensions.Hosting;

namespace QuaraNo.Cms.Common
{
    public class CmsApplicationInfo
    {
        #region Dependencies

        public static CmsApplicationInfo Instance;
        public readonly CmsSettingsHelper CmsSettings;
        public readonly QuaraNo.Common.IO.IOHelper IOHelper;
        public readonly CmsApplicationInfoSettings ApplicationInfoSettings;
        public readonly IHostApplicationLifetime ApplicationLifetime;

        #endregion

        public virtual bool AllowThreads { get; set; } = true;

        /// <summary>
        /// Default policy, one per instance. Scripts and styles come from the same origin with
        /// inline allowed, and scripts may also use eval. Images and default sources come from self
        /// plus data URIs, and fonts from any source plus data URIs.
        /// </summary>
        public readonly ContentSecurityPolicyDirective ContentSecurityPolicy = new ContentSecurityPolicyDirective
        {
            DefaultSrc = new ContentSecurityPolicy() { Source = ContentSecurityPolicySource.Self, Data = true },
            ScriptSrc = new ContentSecurityPolicy() { Source = ContentSecurityPolicySource.Self, UnsafeEval = true, UnsafeInline = true },
            ImageSrc = new ContentSecurityPolicy() { Source = ContentSecurityPolicySource.Self, Data = true },
            FontSrc = new ContentSecurityPolicy() { Source = ContentSecurityPolicySource.Wildcard, Data = true },
            StyleSrc = new ContentSecurityPolicy() { Source = ContentSecurityPolicySource.Self, UnsafeInline = true }

        };

        public CmsApplicationInfo(IWebHostEnvironment env,IConfiguration Configuration, QuaraNo.Common.IO.IOHelper ioHelper, CmsSettingsHelper cmsSettings, MediaSettingsHelper mediaSettings, CmsApplicationInfoSettings applicationInfoSettings, CmsApplicationProfileService profile, IHostApplicationLifetime applicationLifetime)
        {
            this.CmsSettings = cmsSettings;
            this.IOHelper = ioHelper;
            this.ApplicationLifetime = applicationLifetime;
            this.ApplicationInfoSettings = applicationInfoSettings;
            this.HostingEnvironment = env;
            this.ApplicationProfile = profile.ApplicationProfile;

            //Path on disk to content directory
            this.WebRootPath = this.HostingEnvironment.WebRootPath;
            this.ApplicationRootPath = this.HostingEnvironment.ContentRootPath;

            // ApplicationRootPath must already be set, since GetVersionFile looks for version.txt
            // there. Read returns null when the file is missing or has no recognized key, and then
            // Branch, Commit and Version stay null.
            this.VersionInfo = CmsApplicationInfoVersion.Read(this.GetVersionFile(ioHelper));

            if (this.VersionInfo != null)
            {
                this.Branch = this.VersionInfo.Branch;
                this.Commit = this.VersionInfo.Commit;
                this.Version = this.VersionInfo.Version;
            }

            // Example: on a machine named WEB01 in production this gives "WEB01:Production", with
            // the profile's enum name after the colon.
            this.AppID = $"{Environment.MachineName}:{this.ApplicationProfile}";

            //RuntimeHash
            switch (this.ApplicationProfile)
            {
                // Development gets a fresh timestamp on every start, so anything keyed on
                // RuntimeHash changes with each restart.
                case CmsApplicationProfile.Development:
                    this.RuntimeHash = DateTime.Now.ToTimestamp().ToString();
                    break;
                default:
                    // Other profiles take the first 8 characters of a non-empty Commit; for
                    // example, commit "3f9a2c7e1b04" gives "3f9a2c7e". With no commit, the
                    // last-write time of this class's assembly is used as a timestamp, so the hash
                    // stays the same until that file changes.
                    this.RuntimeHash = (!string.IsNullOrEmpty(this.Commit) ? this.Commit.Substring(0, 8) : null) ?? typeof(CmsApplicationInfo).GetTypeInfo().Assembly.LastWriteTime().ToTimestamp().ToString();
                    break;
            }


            //Chache path
            this.PublicCachePath = this.CreatePublicCachePath();

            //Virtual cache path
            this.PublicCacheVirtualPath = mediaSettings.CachePathPublicVirtual;

            //Private storage path
            this.PrivateStoragePath = this.CreatePrivateStoragePath();

            //Temp path
            this.TemporaryUploadFilePath = this.CreateTemporaryUploadFilePath();

            // Avatar private path
            this.AvatarPrivatePath = this.CreateAvatarPrivatePath();

            //Filepath
            this.MediaPath = mediaSettings.KeepMediaFilesPrivate
                ? this.FixPathAndCheckDirectory(ioHelper, this.PrivateStoragePath, mediaSettings.MediaFiles)
                : this.FixPathAndCheckDirectory(ioHelper, this.PublicCachePath, mediaSettings.MediaFiles);



        }

        /// <summary>
        /// WebRootPath can be empty when the host has no web root, and FirstValue then falls back
        /// to the content root. With web root /app/wwwroot and no CMS_PUBLIC_CACHE value, the path
        /// is built from /app/wwwroot and "cache".
        /// </summary>
        protected virtual string CreatePublicCachePath()
        {
            return this.FixPathAndCheckDirectory(this.IOHelper, this.FirstValue(this.WebRootPath, this.ApplicationRootPath), this.FirstValue(this.ApplicationInfoSettings.CmsPublicCache, "cache"));
        }

        /// <summary>
        /// Always under the content root, not the web root, using the CMS_PRIVATE_STORAGE name or
        /// "cachePrivate". The constructor calls this before building the temporary upload folder,
        /// the avatar folder and, when KeepMediaFilesPrivate is set, the media folder, all of which
        /// use PrivateStoragePath as their base.
        /// </summary>
        protected virtual string CreatePrivateStoragePath() {
            return this.FixPathAndCheckDirectory(this.IOHelper, this.ApplicationRootPath, this.FirstValue(this.ApplicationInfoSettings.CmsPrivateStorage, "cachePrivate"));
        }

        protected virtual string CreateTemporaryUploadFilePath()
        {
            // Needs PrivateStoragePath set first; the folder name falls back to "tempUpload" when
            // TemporaryUploadPath is empty.
            return this.FixPathAndCheckDirectory(this.IOHelper, this.PrivateStoragePath, this.FirstValue(this.CmsSettings.TemporaryUploadPath, "tempUpload"));
        }

        protected virtual string CreateAvatarPrivatePath()
        {
            // Unlike the other folders there is no default name, so AvatarPath goes straight in. A
            // value starting with "/" is used on its own, without private storage as its base.
            return this.FixPathAndCheckDirectory(this.IOHelper, this.PrivateStoragePath, this.CmsSettings.AvatarPath);
        }

        /// <summary>
        /// The returned FileInfo may point at a file that does not exist;
        /// CmsApplicationInfoVersion.Read turns that case into null.
        /// </summary>
        protected virtual FileInfo GetVersionFile(QuaraNo.Common.IO.IOHelper ioHelper) {
            return new FileInfo(ioHelper.NormalizePath(this.ApplicationRootPath, "version.txt"));
        }

        /// <summary>
        /// Example: FirstValue(null, "", "cache") returns "cache". If every value is null or empty,
        /// the result is null.
        /// </summary>
        protected virtual string FirstValue(params string[] values)
        {
            foreach (var value in values)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// A path starting with "/" is taken as already rooted and basePath is ignored. For
        /// example, base /app with "media" normalizes both parts together, while "/data/media" is
        /// normalized alone. The returned path does not depend on the result of io.DirectoryExists.
        /// path must not be null, since StartsWith is called on it.
        /// </summary>
        protected virtual string FixPathAndCheckDirectory(QuaraNo.Common.IO.IOHelper io, string basePath, string path)
        {
            string value;

            if (path.StartsWith("/"))
            {
                value = io.NormalizePath(path);
            }
            else
            {
                value = io.NormalizePath(basePath, path);
            }

            io.DirectoryExists(value);

            return value;
        }


        /// <summary>
        /// Applies the same rule to several segments. A rooted first segment or an empty base uses
        /// the segments alone, and one segment is joined to the base with the two-argument form.
        /// With more than one segment, basePath is prepended into a single array, so base /app with
        /// ["a","b"] normalizes /app, a, b.
        /// </summary>
        protected virtual string FixPathAndCheckDirectory(QuaraNo.Common.IO.IOHelper io, string basePath, params string[] path)
        {
            string value;

            if (path.Length != 0 && path.FirstOrDefault().StartsWith("/"))
            {
                value = io.NormalizePath(path);
            }
            else if (string.IsNullOrEmpty(basePath))
            {
                value = io.NormalizePath(path);
            }
            else
            {
                if (path.Length == 1)
                {
                    value = io.NormalizePath(basePath, path[0]);
                }
                else
                {
                    value = io.NormalizePath(new List<string>() { basePath }.Concat(path).ToArray());
                }
            }

            io.DirectoryExists(value);

            return value;
        }


        #region Fields

        /// <summary>
        /// Machine name and profile, set once in the constructor.
        /// </summary>
        public virtual string AppID { get; private set; }

        public virtual CmsApplicationInfoVersion VersionInfo { get; private set; }

        public virtual CmsApplicationProfile ApplicationProfile { get; private set; }

        public virtual IWebHostEnvironment HostingEnvironment { get; private set; }

        /// <summary>
        /// Get physical path of media element
        /// </summary>
        public virtual string MediaPath { get; private set; }

        /// <summary>
        /// Get physical path of public cache directory
        /// </summary>
        public virtual string WebRootPath { get; private set; }

        protected virtual string PrivateStorageBasePath { get; set; }

        /// <summary>
        /// Get path of application root directory
        /// </summary>
        public virtual string ApplicationRootPath { get; private set; }

        /// <summary>
        /// Get cache path for web
        /// </summary>
        public virtual string PublicCachePath { get; private set; }

        /// <summary>
        /// Get cache virtual path for web
        /// </summary>
        public virtual string PublicCacheVirtualPath { get; private set; }

        /// <summary>
        /// Get storage path not accesible by web
        /// </summary>
        public virtual string PrivateStoragePath { get; private set; }

        /// <summary>
        /// Get temporary file upload path
        /// </summary>
        public virtual string TemporaryUploadFilePath { get; private set; }

        /// <summary>
        /// Get avatar private path
        /// </summary>
        public virtual string AvatarPrivatePath { get; private set; }

        /// <summary>
        /// Branch from repository
        /// </summary>
        public virtual string Branch { get; private set; }

        /// <summary>
        /// Commit from repository
        /// </summary>
        public virtual string Commit { get; private set; }

        /// <summary>
        /// Version from repository
        /// </summary>
        public virtual string Version { get; private set; }

        /// <summary>
        /// Application runtime hash
        /// </summary>
        public virtual string RuntimeHash { get; private set; }

        public virtual System.Exception StartupException { get; private set; }

        #endregion
    }

    #region Settings

    /// <summary>
    /// Configuration keys read by CmsApplicationInfo. CmsPrivateStorage and CmsPublicCache name the
    /// private storage and public cache folders, and when they are empty the defaults
    /// "cachePrivate" and "cache" apply. The other properties are not read by CmsApplicationInfo.
    /// </summary>
    public class CmsApplicationInfoSettings : QuaraNo.Common.Configuration.SettingsHelperBase
    {
        public CmsApplicationInfoSettings(IConfiguration configuration) : base(null, configuration) { }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "CMS_PRIVATE_STORAGE")]
        public string CmsPrivateStorage { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "CMS_PUBLIC_CACHE")]
        public string CmsPublicCache { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "ASPNETCORE_CACHE_VERSION")]
        public string AspNetCoreCacheVersion { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "ASPNETCORE_URLS")]
        public string AspNetCoreUrls { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "DOTNET_VERSION")]
        public string DotNetVersion { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_ENV_MYSQL_DATABASE")]
        public string MysqlEnvMySqlDatabase { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_ENV_MYSQL_PASSWORD")]
        public string MysqlEnvMysqlPassword { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_ENV_MYSQL_USER")]
        public string MysqlEnvMysqlUser { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_ENV_PACKAGE_URL")]
        public string MysqlEnvPackageUrl { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_NAME")]
        public string MysqlName { get; private set; }

        [QuaraNo.Common.ConfigurationSetting(AppSetting = "MYSQL_PORT")]
        public string MysqlPort { get; private set; }

    }

    #endregion
}
