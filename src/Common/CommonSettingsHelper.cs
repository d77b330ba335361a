using Microsoft.Extensions.Configuration;
using QuaraNo.Common;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Common;

/// <summary>
/// Base for CMS settings; all settings are read from the "cms" configuration section and the class
/// also serves as the session settings source.
/// </summary>
public abstract class CommonSettingsHelper : SettingsHelperBase, ICmsSessionSettings
{
	/// <summary>
	/// Section name passed to the base; renaming it moves every setting under a different
	/// configuration key.
	/// </summary>
	public const string CmsConfigSection="cms";

	/// <summary>
	/// 28800 seconds is 8 * 60 * 60, i.e. 8 hours of inactivity before the session is destroyed.
	/// </summary>
	public const int DefaultSessionTimeout = 28800; // 8 hours
	/// <summary>
	/// Same 8 hours (28800 seconds) that an expired session stays restorable; kept equal to the
	/// session timeout by default.
	/// </summary>
	public const int DefaultSessionExpireRestoreTimeout = 28800; // 8 hours

	/// <summary>
	/// Binds this helper to the "cms" section of the given configuration.
	/// </summary>
	public CommonSettingsHelper(IConfiguration configuration) : base(CmsConfigSection,configuration)
	{
	}
	
	/// <summary>
	/// Always reports a release build; no setting changes it.
	/// </summary>
	public CmsApplicationBuild ApplicationBuild => CmsApplicationBuild.Release;

	/// <summary>
	/// Encryptionkey 1, if none is set, a key will be provided
	/// </summary>
	[ConfigurationSetting(AppSetting="ekey1",DefaultValue=null)]
	public string EncryptKey1 { get; protected set; }

	/// <summary>
	/// Encryptionkey 2, if none is set, a key will be provided
	/// </summary>
	[ConfigurationSetting(AppSetting="ekey2",DefaultValue=null)]
	public string EncryptKey2 { get; protected set; }

	/// <summary>
	/// Create a site that will enter a maintenance mode / temporarily offline
	/// </summary>
	[ConfigurationSetting(AppSetting="offline_for_maintenance", DefaultValue=false)]
	public bool OfflineForMaintenance { get; protected set; }

	/// <summary>
	/// Set the DefaultCulture for the Threads when no suitable culture is found
	/// </summary>
	[ConfigurationSetting(AppSetting="default_culture", DefaultValue=AvailableCultures.NL)]
	public AvailableCultures DefaultCulture { get; protected set; }

	/// <summary>
	/// SessionCookieId (default ws)
	/// </summary>
	[ConfigurationSetting(AppSetting="session_cookie_id", DefaultValue="ws")]
	public string SessionCookieID { get; protected set; }

	/// <summary>
	/// Prefix for the cookie value (default null)
	/// </summary>
	[ConfigurationSetting(AppSetting="session_cookie_prefix",DefaultValue=null)]
	public string SessionCookiePrefix {get;set;}

	/// <summary>
	/// The time to destroy the session on inactivity (default 28800, 8 hours)
	/// </summary>
	[ConfigurationSetting(AppSetting="session_timeout", DefaultValue=DefaultSessionTimeout)]
	public int? SessionTimeout { get; protected set; }

	
	/// <summary>
	/// The time to keep the session on inactiviy for restoring the session when it was not destroyed before, session is only available for GetAccount
	/// </summary>
	[ConfigurationSetting(AppSetting="session_timeout_restore_expire", DefaultValue=DefaultSessionExpireRestoreTimeout)]
	public int? SessionExpireRestoreTimeout { get; protected set; }
	/// <summary>
	/// Auto restore the session, see `SessionExpireRestoreTimeout` for time settings
	/// </summary>
	[ConfigurationSetting(AppSetting="session_auto_restore",DefaultValue=true)]
	public bool? SessionAutoRestore { get; protected set; }

	/// <summary>
	/// Set session cookie to secure: https only
	/// </summary>
	[ConfigurationSetting(AppSetting="cookie_http_only", DefaultValue=true)]
	public bool CookieSecured { get; protected set; }

	/// <summary>
	/// Allow request compression
	/// </summary>
	[ConfigurationSetting(AppSetting="http_allow_compression", DefaultValue=true)]
	public bool AllowHttpCompression { get; protected set; }

	/// <summary>
	/// Passwords change request timeout
	/// </summary>
	[ConfigurationSetting(AppSetting="password_changerequest_timeout", DefaultValue=60 * 60 * 2)]
	public int PasswordChangeRequestTimeout { get; protected set; }

	/// <summary>
	/// Passwords minimum nr of characters
	/// </summary>
	[ConfigurationSetting(AppSetting="password_minimum_characters", DefaultValue=8)]
	public int PasswordMinimumNrCharacters { get; protected set; }

	/// <summary>
	/// Passwords min length of salt
	/// </summary>
	[ConfigurationSetting(AppSetting="default_length_salt", DefaultValue=100)]
	public int SaltLength { get; protected set; }

	/// <summary>
	/// Default expire time database
	/// </summary>
	[ConfigurationSetting(AppSetting="default_command_timeout", DefaultValue=60)]
	public int DefaultCommandTimeout { get; protected set; }

	/// <summary>
	/// Default expire time database
	/// </summary>
	[ConfigurationSetting(AppSetting="default_high_command_timeout", DefaultValue=60 * 5)]
	public int DefaultHighCommandTimeout { get; protected set; }

	/// <summary>
	///  Connection string (override)
	/// </summary>
	[ConfigurationSetting(AppSetting="ConnectionString",DefaultValue=null)]
	public string ConnectionString { get; protected set; }
}
