/*
 * Activity record for one maintenance run, adding a text log to the base activity.
 */
using QuaraNo.Cms.Activities;

namespace QuaraNo.Cms.Common.Maintenance;

[ActivityLabel("MaintenanceRun")]
public class MaintenanceRunActivity : ActivityBase<MaintenanceRunActivity>
{
	public MaintenanceRunActivity() : base()
	{
	}

	public string? Log { get; set; }
}
