/*
 * Runs scheduled CMS jobs. The constructor builds a SchedularService over a
 * CmsSchedularScheduleContainer that holds a reference back to this service. It sets a 30-second
 * timeout, hooks application stopping to Stop, and starts the scheduler only when threads are
 * allowed. For each run, OnExecute opens a fresh DI scope, resolves the job instance, and looks up
 * the domain and its DNS in the entity caches. It then opens a system-account request context and
 * executes the job and its children under the execution monitor. Finally it writes the last-run
 * stats back to the schedule row. CmsAbout reports the stored schedules with their resolved
 * service types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Common.Schedular;
using QuaraNo.Common.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.Threading;

public class CmsSchedularService : iCmsSchedular, ICmsService, ICmsServiceAbout
{
	public readonly IServiceScopeFactory ServiceScopeFactory;
	public readonly ICmsMonitorExecutionService CmsMonitorExecution;
	public readonly ILogger Logger;
	public readonly CmsApplicationInfo CmsApplicationInfo;

	public readonly SchedularService Schedular;
	public readonly CmsSchedularScheduleContainer ScheduleScheduleContainer;
	public readonly EntityCollectionCache<DomainEntity> DomainCache;
	public readonly EntityCollectionCache<DomainDnsEntity> DomainDnsCache;

	public CmsSchedularService(IHostApplicationLifetime applicationLifetime, IServiceScopeFactory serviceScopeFactory, ICmsMonitorExecutionService cmsMonitorExecutionService, ILogger<CmsSchedularService> logger,
		CmsApplicationInfo cmsApplicationInfo, EntityCollectionCache<DomainEntity> domainCache, EntityCollectionCache<DomainDnsEntity> domainDnsCache)
	{
		ServiceScopeFactory = serviceScopeFactory;

		CmsApplicationInfo = cmsApplicationInfo;
		CmsMonitorExecution = cmsMonitorExecutionService;
		DomainCache = domainCache;
		DomainDnsCache = domainDnsCache;
		Logger = logger;

		// The container is created first because SchedularService takes it in its constructor, and
		// it gets this service as a back-reference.
		ScheduleScheduleContainer = new CmsSchedularScheduleContainer { SchedularService = this };
		Schedular = new SchedularService(ScheduleScheduleContainer, logger);
		Schedular.SetTimeoutSeconds(30);

		// This is registered before the AllowThreads check, so Stop is hooked even when the
		// scheduler is never started.
		if (applicationLifetime != null)
			applicationLifetime.ApplicationStopping.Register(Stop);

		// When threads are not allowed, the scheduler and container still exist, so HasInstances
		// and CmsAbout keep working, but no schedule ever fires.
		if (!CmsApplicationInfo.AllowThreads)
		{
			logger.LogWarning("Not allowed to run threads");
			return;
		}

		Schedular.Start();
	}

	public virtual void Stop()
	{
		Logger?.LogWarning("Stop has been called");
		Schedular?.Stop();
		Logger?.LogWarning("Stopped");
	}

	/// <summary>
	/// Each early return skips the run silently: a null schedule, no resolvable instance, a domain
	/// id not found in the cache, or an empty DNS cache. UpdateSchedularStats runs only after
	/// MonitorAndExecute has returned.
	/// </summary>
	public virtual void OnExecute(CmsSchedularModel schedule, DateTime moment)
	{
		if (schedule == null)
			return;

		// Using declarations dispose in reverse order, so entityHelper goes first, then the
		// request context, then the scope; scoped services outlive the whole run.
		using var scope = ServiceScopeFactory.CreateScope();
		var instance = GetSchedularInstance(scope.ServiceProvider, schedule);
		if (instance == null)
			return;

		var domain = GetDomain(DomainCache.Collection, schedule);
		if (domain == null)
			return;
		var domainDns = GetDomainDns(DomainDnsCache.Collection, domain);
		if (domainDns == null)
			return;

		using var context = scope.ServiceProvider.GetService<CmsRequestContextStack>().CreateLocalRequestSystemAccountContext(domain, domainDns);

		Logger?.LogDebug($"Executing scheduleItem '{instance.GetType()}' on domain '{domain.Name}' and dns '{domainDns.Dns}' for moment {moment} (now={DateTime.Now})");

		MonitorAndExecute(context, moment, instance, schedule);

		using var entityHelper = EntityHelper.Create();

		UpdateSchedularStats(entityHelper, schedule);
	}

	/// <summary>
	/// Matches on exact type equality, so schedules whose ServiceType is a subclass of instanceType
	/// are not returned; the result is an empty list when nothing matches.
	/// </summary>
	public virtual List<IScheduleItem> HasInstances(Type instanceType)
	{
		return ScheduleScheduleContainer.ToList().Where(s => s.ServiceType == instanceType).ToList();
	}

	/// <summary>
	/// Children run inside the same monitored action, after the parent, with the same context and
	/// moment. An exception from the parent's Execute therefore skips all children and goes to the
	/// Error callback.
	/// </summary>
	protected virtual void MonitorAndExecute(CmsRequestContext context, DateTime moment, CmsSchedularInstance instance, CmsSchedularModel schedule)
	{
		CmsMonitorExecution.Execute(new CmsMonitorExecutionSettings
		{
			CancellationToken = CmsApplicationInfo.ApplicationLifetime.ApplicationStopping,
			Source = GetType().FullName,
			Identifier = $"{instance.GetType()}",
			Action = () =>
			{
				instance.Execute(context, moment);
				if (!schedule.Children.IsEmpty())
					ExecuteSchedularChildren(schedule.Children, context, moment);
			},
			Error = (ex) =>{
				MonitorAndExecuteOnError(context, moment, instance, schedule, ex);
			}
		});
	}

	/// <summary>
	/// Only logs the failure; the schedule itself is left unchanged.
	/// </summary>
	protected virtual void MonitorAndExecuteOnError(CmsRequestContext context, DateTime moment, CmsSchedularInstance instance, 
		CmsSchedularModel schedule, Exception ex)
	{
		var errorMessage = $"Exception on executing ${schedule.Objecttype}: {ex.Message}\n{ex.StackTrace}";
		Logger.LogError(ex, errorMessage);
	}

	/// <summary>
	/// Children run in ascending Prio order. Stopping is checked before each child, so the
	/// remaining children are skipped on shutdown. Inactive or unresolvable children are skipped
	/// without a log entry, and instances are resolved from the request context's services.
	/// </summary>
	protected virtual void ExecuteSchedularChildren(List<CmsSchedularModel> children, CmsRequestContext context, DateTime moment)
	{
		foreach (var childItem in children.OrderBy(c => c.Prio))
		{
			if (CmsApplicationInfo.ApplicationLifetime.ApplicationStopping.IsCancellationRequested)
				return;
			if (childItem.Inactive)
				continue;
			var childInstance = GetSchedularInstance(context.Services, childItem);
			if (childInstance == null)
				continue;
			childInstance.Execute(context, moment);
		}                                             
	}

	protected virtual void SaveDirty(EntityHelper entityHelper, List<CmsSchedularModel> schedules)
	{
		if (schedules.IsEmpty())
			return;
		foreach (var item in schedules)
			UpdateSchedularStats(entityHelper, item);
	}

	/// <summary>
	/// Writes only these three columns to the row whose Id matches the schedule. For example, with
	/// LastRunOn null, DateModified becomes DateTime.Now; with LastRunOn set, DateModified copies
	/// it.
	/// </summary>
	protected virtual void UpdateSchedularStats(EntityHelper entityHelper, CmsSchedularModel schedule)
	{
		
		entityHelper.UpdateDirect(new CmsSchedularEntity
		{
			LastRunOn = schedule.LastRunOn,
			Inactive = schedule.Inactive,
			DateModified = schedule.LastRunOn != null ? schedule.LastRunOn.GetValueOrDefault() : DateTime.Now
		}
		, CmsSchedularFields.Id == schedule.Id);
	}

	/// <summary>
	/// Returns null when the cache is empty or no entry's Id equals the schedule's FkDomain.
	/// </summary>
	protected virtual DomainEntity GetDomain(List<DomainEntity> cache, CmsSchedularModel schedule)
	{
		DomainEntity domain = null;

		if (!cache.IsEmpty())
			domain = cache.FirstOrDefault(d => d.Id == schedule.FkDomain);

		return domain;
	}

	/// <summary>
	/// Falls back to the first entry of the whole cache, whichever domain it belongs to, when the
	/// domain's default DNS id is not found. The result is null only when the cache is empty.
	/// </summary>
	protected virtual DomainDnsEntity GetDomainDns(List<DomainDnsEntity> cache, IDomainEntity domain)
	{
		return cache.FirstOrDefault(d => d.Id == domain.FkDefaultDns) ?? 
		       cache.FirstOrDefault();
	}

	/// <summary>
	/// Objecttype must be non-empty even though only ServiceType is used. A DI registration is
	/// preferred; otherwise the type is built through its parameterless constructor, and the result
	/// is null if it is not a CmsSchedularInstance.
	/// </summary>
	protected virtual CmsSchedularInstance GetSchedularInstance(IServiceProvider services, CmsSchedularModel model)
	{
		if (string.IsNullOrEmpty(model.Objecttype))
			return null;
		if (model.ServiceType == null)
			return null;

		return (services.GetService(model.ServiceType) ?? Activator.CreateInstance(model.ServiceType)) as CmsSchedularInstance;
	}

	/** ICmsServiceAbout */
	public object CmsAbout(IServiceProvider serviceProvider)
	{
		using var entityHelper = EntityHelper.Create();

		var projector = EntityProjector<CmsSchedularModel>.CreateFromModel();
		var query = new Query().
			SetTable(CmsSchedularFields.Table).
			AddGroupingAndFields(projector);

		// ServiceType is resolved from Objecttype for every row, or left null when Objecttype is
		// empty, and only rows without a PkId value are kept.
		var schedules = projector.Merge(entityHelper, query);
		return new
		{
			schedules = schedules.
				Select(m => {
						m.ServiceType = !string.IsNullOrEmpty(m.Objecttype) ? ScheduleScheduleContainer.ResolveType(m.Objecttype) : null;
						return m;
					}).
				Where(r => !r.PkId.HasValue).
				ToList()
		};
	}
}
