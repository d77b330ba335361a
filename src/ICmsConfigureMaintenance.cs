/*
 * Hook for setting up maintenance from the built service provider.
 */
namespace QuaraNo.Cms;

public interface ICmsConfigureMaintenance
{
	void ConfigureMaintenance(IServiceProvider serviceProvider);
}
