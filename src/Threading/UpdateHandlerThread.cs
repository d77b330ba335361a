/*
 * Periodically runs a supplied delegate on a RecurrentThread, logging and swallowing its
 * exceptions. Init must be the overload with a delegate, and it makes application stopping stop
 * the loop. Manage sets the default culture, waits up to TimeoutStartup for the startup event,
 * then repeats the delegate with a wait of Timeout between runs.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Threading;

namespace QuaraNo.Cms.Threading;

public class UpdateHandlerThread : RecurrentThread
{
	public readonly ILogger Logger;
	public readonly IHostApplicationLifetime ApplicationLifetime;
	public readonly CultureHelper CultureHelper;
	public readonly ApplicationLogging ApplicationLogging;
	public readonly CmsApplicationInfo CmsApplicationInfo;
	protected virtual ManualResetEvent _WaitStartup { get; set; } = new (false);

	public UpdateHandlerThread(ILogger<UpdateHandlerThread> logger, CultureHelper cultureHelper, 
		ApplicationLogging applicationLogging, CmsApplicationInfo cmsApplicationInfo, IHostApplicationLifetime applicationLifetime)
	{
		Logger = logger;
		CultureHelper = cultureHelper;
		ApplicationLogging = applicationLogging;
		CmsApplicationInfo = cmsApplicationInfo;
		ApplicationLifetime = applicationLifetime;
	}

	[Obsolete("Don't call init without the delegate")]
	protected override void Init(int timeout)
	{
		throw new Exception("Don't call init without the delegate");
	}

	/// <summary>
	/// Timeout and execute are set before base.Init, so the thread sees them when it starts.
	/// </summary>
	public virtual UpdateHandlerThread Init(Int32 timeout, RecurrentThread.ExecuteUpdateDelegate updateDelegate)
	{
		Timeout = timeout;
		execute = updateDelegate;
		base.Init(timeout);
		ApplicationLifetime.ApplicationStopping.Register(() =>
		{
			Stop();
			_WaitStartup.Set();
		});

		return this;
	}

	protected override void Manage()
	{
		if (!CmsApplicationInfo.AllowThreads)
		{
			Logger?.LogWarning("Not allowed to run threads");
			return;
		}

		Logger?.LogInformation("Started");

		CultureHelper.SetCulture(CultureHelper.DefaultCulture);

		// In the shown code this event is only set on application stopping, so normally this is a
		// plain delay of TimeoutStartup.
		_WaitStartup.WaitOne(TimeoutStartup);
		while (!StopRunning)
		{
			// Resetting before the run means a trigger raised during execute cuts the following
			// wait short.
			triggerEvent.Reset();

			if (StopRunning)
				break;

			try
			{
				execute?.Invoke();
			}
			catch (Exception ex)
			{
				Logger?.LogError(ex, ex.Message);
				ApplicationLogging.Log("UpdateHandler", ex);
			}

			if (StopRunning)
				break;

			// A negative Timeout is clamped to 0, so for example -5 gives no wait at all between
			// runs.
			triggerEvent.WaitOne(Math.Max(Timeout, 0));
		}

		stopEvent.Set();
	}
}
