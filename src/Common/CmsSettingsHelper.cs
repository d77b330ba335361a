using Microsoft.Extensions.Configuration;
using QuaraNo.Common;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Common;

/// <summary>
/// CMS configuration
/// </summary>
public class CmsSettingsHelper : CommonSettingsHelper
{
	/// <summary>
	/// Validate sign in referer
	/// </summary>
	[ConfigurationSetting(AppSetting="sign-in-validate-referer",DefaultValue=true)]
	public virtual bool SignInValidateReferer { get; protected set; } = true;
	
	/// <summary>
	/// Enable domain node validation (default = true)
	/// </summary>
	[ConfigurationSetting(AppSetting="sign-in-domain-validation",DefaultValue=true)]
	public virtual bool SignInDomainValidation { get; protected set; } = true;

	/// <summary>
	/// Enable domain authentication validation (default = true)
	/// </summary>
	[ConfigurationSetting(AppSetting="sign-in-domain-authentication-validation",DefaultValue=true)]
	public virtual bool SignInDomainAuthenticationValidation { get; protected set; } = true;

	/// <summary>
	/// Enable 2-Factor authentication (2FA)- default (true)
	/// </summary>
	[ConfigurationSetting(AppSetting="sign-in-2fa-validation",DefaultValue=true)]
	public virtual bool SignIn2FaValidation { get; protected set; } = true;

	/// <summary>
	/// Remove the session cookie when the session is expired
	/// </summary>
	[ConfigurationSetting(AppSetting="session_remove_cookie_on_expire",DefaultValue=null)]
	public bool? SessionRemoveCookieOnExpire { get; set; } = false;

	/// <summary>
	/// Settings here are bound through ConfigurationSetting attributes, so a property's initializer
	/// can differ from its attribute default; SessionRemoveCookieOnExpire starts as false while its
	/// attribute default is null.
	/// </summary>
	public CmsSettingsHelper(IConfiguration configuration) : base(configuration)
	{
	}

	/// <summary>
	/// provide more verbose error reports
	/// </summary>
	[ConfigurationSetting(AppSetting="verbose_error_reports",DefaultValue=false)]
	public bool VerboseErrorReports { get; protected set; }

	/// <summary>
	/// Allow example code to run
	/// </summary>
	[ConfigurationSetting(AppSetting="example_code_allowed",DefaultValue=false)]
	public bool ExampleCodeAllowed { get; protected set; }

	/// <summary>
	/// Use caching hash function
	/// </summary>
	[ConfigurationSetting(AppSetting="use_caching_hash",DefaultValue=true)]
	public bool UseCachingHash { get; private set; }
	
	/// <summary>
	/// Use page caching validation
	/// </summary>
	[ConfigurationSetting(AppSetting="page_cache_validation",DefaultValue=false)]
	public bool PageCachedValidation { get; protected set; }

	/// <summary>
	/// Admin e-mail address
	/// </summary>
	[ConfigurationSetting(AppSetting="admin_email",DefaultValue=null)]
	public string AdminEmailAddress { get; protected set; }

	/// <summary>
	/// Maximum request size (bytes)
	/// </summary>
	[ConfigurationSetting(AppSetting="max_request_size")]
	public long? MaxRequestSize { get; protected set; }

	/// <summary>
	/// Show node which is being redirecting to
	/// </summary>
	[ConfigurationSetting(AppSetting="debug_redirect",DefaultValue=false)]
	public bool DebugRedirecting { get; protected set; }

	/// <summary>
	/// Catch exceptions
	/// </summary>
	[ConfigurationSetting(AppSetting="catch_exceptions",DefaultValue=true)]
	public bool CatchExceptions { get; protected set; }

	/// <summary>
	/// Allow gzip compression
	/// </summary>
	[ConfigurationSetting(AppSetting="gzip_compression",DefaultValue=true)]
	public bool UseGzipCompressions { get; protected set; }

	/// <summary>
	/// List of IP's
	/// </summary>
	[ConfigurationSetting(AppSetting="safe_ip_list")]
	public string SafeIPList { get; protected set; }

	/// <summary>
	/// Force domain nodes
	/// </summary>
	[ConfigurationSetting(AppSetting="force_domain_nodes",DefaultValue=false)]
	public bool ForceDomainNodes { get; protected set; }

	/// <summary> 
	/// Enable referer validation
	/// </summary>
	[ConfigurationSetting(AppSetting="referer_validation",DefaultValue=true)]
	public bool RefererValidation { get; protected set; }

	/// <summary>
	/// Enable xmlhttp header
	/// </summary>
	[ConfigurationSetting(AppSetting="ajax_header_validation",DefaultValue=true)]
	public bool AjaxHeaderValidation { get; protected set; }

	/// <summary>
	/// Login failure threshold
	/// </summary>
	[ConfigurationSetting(AppSetting="login_failed_threshold",DefaultValue=3)]
	public int LoginFailedThreshold { get; protected set; }

	/// <summary>
	/// Login failure Timeout
	/// </summary>
	[ConfigurationSetting(AppSetting="login_failed_timeout",DefaultValue=60 * 15)]
	public int LoginFailedTimeout { get; protected set; }

	/// <summary>
	/// Avatar path (default avatar)
	/// </summary>
	[ConfigurationSetting(AppSetting="path_avatars",DefaultValue="avatar")]
	public string AvatarPath { get; protected set; }

	/// <summary>
	/// Avatar default size (default 250x250)
	/// </summary>
	[ConfigurationSetting(AppSetting="avatar_default_size",DefaultValue=250)]
	public int DefaultAvatarSize { get; protected set; }

	/// <summary>
	/// Temporary upload path (default tempUpload)
	/// </summary>
	[ConfigurationSetting(AppSetting="path_temporary_upload",DefaultValue="tempUpload")]
	public string TemporaryUploadPath { get; protected set; }

	/// <summary>
	/// Thumbnail size of a temporary uploaded (default 250x250)
	/// </summary>
	[ConfigurationSetting(AppSetting="temporary_upload_thumbnail_size",DefaultValue=250)]
	public int TemporaryUploadThumbnailSize { get; protected set; }
	
	/// <summary>
	/// Temporary export path (default tempExport)
	/// </summary>
	[ConfigurationSetting(AppSetting="path_temporary_export",DefaultValue="tempExport")]
	public string TemporaryExportPath { get; protected set; }

	/// <summary>
	/// Accept all certificates
	/// </summary>
	[ConfigurationSetting(AppSetting="accept_all_certificates",DefaultValue=false)]
	public bool AcceptAllCertificates { get; protected set; }

	/// <summary>
	/// Maintenance settings
	/// </summary>
	public QuaraNo.Cms.Common.Maintenance.MaintenanceSettings Maintenance { get; protected set; }

	/// <summary>
	/// Unique instance id (for example for each developer)
	/// </summary>
	[ConfigurationSetting(AppSetting="instance_id")]
	public string InstanceID { get; protected set; }

	/// <summary>
	/// Selenium test
	/// </summary>
	[ConfigurationSetting(AppSetting="selenium_test_script",DefaultValue=false)]
	public bool SeleniumTestScript { get; protected set; }

	/// <summary>
	/// Routing on 'Map' healthchecks
	/// </summary>
	[ConfigurationSetting(AppSetting="map_health_checks",DefaultValue="/health")]
	public string MapHealthChecks { get; protected set; }

	/// <summary>
	/// Hostname that is allowed
	/// </summary>
	[ConfigurationSetting(AppSetting="map_health_checks_required_host",DefaultValue="localhost")]
	public string MapHealthRequiredHost { get; protected set; }

	/// <summary>
	/// Use the tracked url link in the rss feeds
	/// </summary>
	[ConfigurationSetting(AppSetting="rss_use_tracked_url",DefaultValue=false)]
	public bool RssUseTrackedUrl { get; protected set; }

	/// <summary>
	/// Bind on this unix socket path
	/// </summary>
	[ConfigurationSetting(AppSetting="unix_socket_path",DefaultValue=null)]
	public string UnixSocketPath { get; protected set; }

	/// <summary>
	/// Enable debugging on the service worker
	/// </summary>
	[ConfigurationSetting(AppSetting="serviceworker_debug",DefaultValue=false)]
	public bool? DebugServiceWorkerInit { get; set; }

	/// <summary>
	/// Skips redirect on 'staging' url
	/// </summary>
	[ConfigurationSetting(AppSetting="staging_skip_redirect",DefaultValue=true)]
	public bool? StagingSkipRedirect { get; protected set; }
}
