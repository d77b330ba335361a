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
	protected readonly IHostApplicationLifetime Lifetime;

	public ApplicationStopperHandler(IHostApplicationLifetime lifetime)
	{
		Lifetime = lifetime;
	}

	public bool IsStopping => Lifetime.ApplicationStopping.IsCancellationRequested;
}
