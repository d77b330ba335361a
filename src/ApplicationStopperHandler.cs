using Microsoft.Extensions.Hosting;

namespace QuaraNo.Cms.Kubernetes;

/// <summary>
/// Tells whether the host is shutting down (for instance on a SIGTERM from the orchestrator).
/// </summary>
public interface IApplicationStopperHandler
{
	bool IsStopping { get; }
}

public class ApplicationStopperHandler : IApplicationStopperHandler
{
	public ApplicationStopperHandler(IHostApplicationLifetime lifetime)
	{
		lifetime.ApplicationStopping.Register(() => IsStopping = true);
	}

	public bool IsStopping { get; private set; }
}
