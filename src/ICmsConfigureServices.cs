/*
 * Hook for adding registrations to the dependency injection service collection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms;

public interface ICmsConfigureServices
{
	void ConfigureServices(IServiceCollection services);
}
