/*
 * Runs maintenance and records each run as an activity. Execute returns at once when the site is
 * offline for maintenance. Otherwise it saves a new activity at progress 0, then passes a
 * StringBuilder to CmsEvents.MaintenanceRun. It saves the activity again with the collected
 * output, at progress 100 on success or -1 on failure. CmsAbout reports the configured days for
 * session cleanup.
 */
using System.Text;
using QuaraNo.Cms.Threading;

namespace QuaraNo.Cms.Common.Maintenance;

public class MaintenanceService:CmsSchedularInstance,ICmsService,ICmsServiceAbout
{
	public readonly CmsApplicationInfo ApplicationInfo;
	public readonly MaintenanceSettings MaintenanceSettings;
	public readonly CmsSettingsHelper CmsSettingsHelper;
	public readonly CmsEvents CmsEvents;


	public MaintenanceService(CmsApplicationInfo applicationInfo,MaintenanceSettings maintenanceSettings,CmsSettingsHelper cmsSettingsHelper,CmsEvents cmsEvents)
	{
		ApplicationInfo=applicationInfo;
		MaintenanceSettings=maintenanceSettings;
		CmsSettingsHelper=cmsSettingsHelper;
		CmsEvents=cmsEvents;
	}

	public virtual void Execute(CmsRequestContext requestContext, DateTime moment)
	{
		// check if we are not offline for maintenance
		if(CmsSettingsHelper.OfflineForMaintenance)
		{
			return;
		}

		StringBuilder output=new StringBuilder();
		MaintenanceRunActivity activity=new MaintenanceRunActivity();
		activity.Progress=0;
		// Saving before the run makes the activity exist while the run is still under way.
		activity.Save(requestContext);

		// Execute the maintenance run
		activity.Progress=CmsEvents.MaintenanceRun(requestContext,output) ? 100 : -1;
		activity.Log=output.ToString();
		activity.Save(requestContext);
	}

	public object? CmsAbout(IServiceProvider serviceProvider)
	{
		return new
		{
			MaintenanceCleanupSessions=MaintenanceSettings.DaysCleanupSessions
		};
	}
}
