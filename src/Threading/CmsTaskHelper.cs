/*
 * Queues activity tasks and runs them one at a time on a single dedicated thread started by the
 * constructor. Add copies the caller's domain, DNS and account into a QueuedActivityTask under a
 * lock, so the worker no longer depends on the caller's request context. It then signals the
 * AutoResetEvent. ExecuteTasks waits for that signal, drains the queue through Pop, and runs each
 * task under the execution monitor with no time limit. HandleTask builds a new scope and request
 * context from the snapshot, runs the task, and saves its progress. Stop and application stopping
 * both wake the worker so it can exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Threading;

public class CmsTaskHelper : iCmsTaskHelper
{
	public readonly CmsApplicationInfo CmsApplicationInfo;
	public readonly IHostApplicationLifetime ApplicationLifetime;
	public readonly IServiceScopeFactory ServiceScopeFactory;
	public readonly ICmsMonitorExecutionService CmsMonitorExecution;
	public readonly ILogger Logger;
	
	protected Thread executingThread;
	/// <summary>
	/// Stored as an int, 0 or 1, because Interlocked has no bool overloads.
	/// </summary>
	protected int _stopRequested;
	protected AutoResetEvent waitForTask = new AutoResetEvent(false);
	protected Queue<QueuedActivityTask> _tasks = new Queue<QueuedActivityTask>();

	public CmsTaskHelper(ILogger<CmsTaskHelper> logger, IHostApplicationLifetime applicationLifetime, IServiceScopeFactory serviceScopeFactory, 
		ICmsMonitorExecutionService cmsMonitorExecutionService, CmsApplicationInfo cmsApplicationInfo)
	{
		CmsApplicationInfo = cmsApplicationInfo;
		ApplicationLifetime = applicationLifetime;
		ServiceScopeFactory = serviceScopeFactory;
		CmsMonitorExecution = cmsMonitorExecutionService;
		Logger = logger;

		// The thread is started before the stop registration below; it is a foreground thread by
		// default, so the process waits for ExecuteTasks to return.
		executingThread = new (ExecuteTasks);
		executingThread.Start();

		if (applicationLifetime != null)
			applicationLifetime.ApplicationStopping.Register(Stop);
	}

	/// <summary>
	/// The worker exits at its next check, so a task already running is not interrupted and any
	/// tasks still queued are dropped. The second log line is written before the worker has
	/// actually exited.
	/// </summary>
	public virtual void Stop()
	{
		Logger?.LogInformation("CmsTaskHelper stop is called");
		Interlocked.Exchange(ref _stopRequested, 1);
		waitForTask.Set();
		Logger?.LogInformation("CmsTaskHelper stopped");
	}

	public virtual void Add(CmsRequestContext requestContext, ActivityTask task)
	{
		lock (_tasks)
		{
			_tasks.Enqueue(new ()
			{
				Task = task,
				Domain = MockupDomainModel.Clone(requestContext.Domain),
				Dns = MockupDomainDnsModel.Clone(requestContext.DomainDns),
				Account = MockupAccountModel.Clone(requestContext.Account)
			});

			// The event stays set until the worker waits again, so a task added while it is busy or
			// just done still wakes it; it drains the whole queue after each wake.
			waitForTask.Set();
		}
	}

	/// <summary>
	/// Each task gets its own clones, but a single Set is enough for the batch because the worker
	/// drains the whole queue per wake.
	/// </summary>
	public virtual void Add(CmsRequestContext requestContext, List<ActivityTask> taskList)
	{
		lock (_tasks)
		{
			foreach (var item in taskList)
			{
				_tasks.Enqueue(new ()
				{
					Task = item,
					Domain = MockupDomainModel.Clone(requestContext.Domain),
					Dns = MockupDomainDnsModel.Clone(requestContext.DomainDns),
					Account = MockupAccountModel.Clone(requestContext.Account)
				});
			}

			waitForTask.Set();
		}
	}

	protected virtual QueuedActivityTask Pop()
	{
		lock (_tasks)
		{
			// Returning null on an empty queue is what ends the worker's inner drain loop.
			return _tasks.Count > 0 ? _tasks.Dequeue() : null;
		}
	}

	/// <summary>
	/// A CompareExchange of 0 with 0 never changes the value, so it acts as an atomic read of the
	/// flag.
	/// </summary>
	protected virtual bool ShutdownRequested => Interlocked.CompareExchange(ref _stopRequested, 0, 0) != 0;

	protected virtual void ExecuteTasks()
	{
		// This wakes the blocked WaitOne when the host stops, even if Stop has not run yet; the
		// registration is disposed in the finally block.
		var registration = ApplicationLifetime.ApplicationStopping.Register(() => waitForTask.Set());

		try
		{
			while (!ShutdownRequested)
			{
				waitForTask.WaitOne();

				if (ApplicationLifetime.ApplicationStopping.IsCancellationRequested)
					return;
				if (ShutdownRequested)
					return;

				QueuedActivityTask queuedTask;
				while ((queuedTask = Pop()) != null)
				{
					if (ShutdownRequested)
						return;

					CmsMonitorExecution.Execute(new CmsMonitorExecutionSettings()
					{
						CancellationToken = ApplicationLifetime.ApplicationStopping,
						Source = GetType().FullName,
						Identifier = $"{queuedTask.Task.GetType()}",
						MaxExecutionTime = Timeout.InfiniteTimeSpan,
						Action = () => HandleTask(queuedTask)
					});
				}
			}
		}
		finally 
		{
			registration.Dispose();
		}
	}

	protected virtual void HandleTask(QueuedActivityTask queuedTask)
	{
		if (queuedTask == null)
			return;

		// Checked per task, so tasks dequeued while threads are disallowed are discarded without
		// saving.
		if (!CmsApplicationInfo.AllowThreads)
		{
			Logger?.LogWarning("Not allowed to run threads");
			return;
		}

		Logger?.LogInformation($"Executing activity task of type {queuedTask.Task.GetType()}");

		using var scope = ServiceScopeFactory.CreateScope();
		using var context = scope.ServiceProvider.GetService<CmsRequestContextStack>().
			CreateLocalRequestContext(queuedTask.Domain, queuedTask.Dns, queuedTask.Account);
		var task = queuedTask.Task;

		try
		{
			// Saving progress 0 first persists the task as started. A true result gives 100 and
			// false gives -1; an exception also gives -1 plus the message in Error, and the
			// finally block saves whichever final state applies.
			task.Progress = 0;
			task.Save(context);

			task.Progress = task.ExecuteTask(context) ? 100 : -1;
		}
		catch (Exception ex)
		{
			Logger?.LogError(ex, "Exception on execution task: {ExMessage}", ex.Message);

			context.Logging().Log("CmsTask", ex);
			task.Error = ex.Message;
			task.Progress = -1;
		}
		finally
		{
			task.Save(context);
		}
	}
}

/// <summary>
/// Pairs a task with the identity snapshot taken when it was added.
/// </summary>
public class QueuedActivityTask
{
	public ActivityTask Task { get; set; }
	public IDomainEntity Domain { get; set; }
	public IDomainDnsEntity Dns { get; set; }
	public iAccountModel Account { get; set; }
}
