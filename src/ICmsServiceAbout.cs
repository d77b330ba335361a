namespace QuaraNo.Cms;

/// <summary>
/// Collects information about this service
/// </summary>
public interface ICmsServiceAbout
{
	/// <summary>
	/// Returns data describing the service, or null when there is nothing to report.
	/// </summary>
	object? CmsAbout(IServiceProvider serviceProvider);
}
