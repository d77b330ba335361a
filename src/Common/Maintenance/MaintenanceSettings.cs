using Microsoft.Extensions.Configuration;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Common.Maintenance;

/// <summary>
/// Maintenance settings read from the "maintenance" configuration section; every retention period
/// is a number of days, 180 by default.
/// </summary>
public class MaintenanceSettings:SettingsHelperBase
{
	public MaintenanceSettings(IConfiguration configuration):base("maintenance",configuration)
	{
	}

	/// <summary>
	/// Remove session after x days
	/// </summary>
	[ConfigurationSetting(AppSetting = "maintenance_cleanup_session", DefaultValue = 180)]
	public int DaysCleanupSessions {get;private set;}

	/// <summary>
	/// Remove logs that are older then x days     
	/// </summary>
	[ConfigurationSetting(AppSetting = "maintenance_cleanup_logs", DefaultValue = 180)]
	public int DaysCleanupLogs {get;private set;}

	/// <summary>
	/// Remove request logs that are older then x days
	/// </summary>
	[ConfigurationSetting(AppSetting = "maintenance_cleanup_requestlog", DefaultValue = 180)]
	public int DaysCleanupRequestLog {get;private set;}
}
