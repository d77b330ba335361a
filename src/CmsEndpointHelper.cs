/*
 * Builds a SiteDescriptionModel for the request, stamped with the current time and the application
 * commit. It adds one URL entry per controller action, then runs each callback added through
 * Register, in registration order. Each entry holds the controller/action title, a URL from the
 * given IUrlHelper, flags read from the action method's attributes, and the required authorization
 * ids per domain of the request's domain cache. The callback list is shared between callers and
 * guarded by locking on itself.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Routing;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.EndPoints;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms;

/// <summary>
/// Describes the routable actions of the application, then lets the registered callbacks add more.
/// </summary>
public class CmsEndpointHelper : ICmsEndpointHelper
{
	public readonly IActionDescriptorCollectionProvider ActionDescriptorCollection;
	public readonly CmsApplicationInfo CmsApplicationInfo;
	protected readonly List<Action<SiteDescriptionModel, CmsRequestContext, IUrlHelper>> Callbacks = new();

	public CmsEndpointHelper(IActionDescriptorCollectionProvider actionDescriptorCollection, CmsApplicationInfo cmsApplicationInfo)
	{
		ActionDescriptorCollection = actionDescriptorCollection;
		CmsApplicationInfo = cmsApplicationInfo;
	}

	public virtual SiteDescriptionModel GetEndpoints(CmsRequestContext requestContext, IUrlHelper Url)
	{
		var model = new SiteDescriptionModel { Created = DateTime.Now, Version = CmsApplicationInfo.Commit, Urls = new() };
		AddFromActionDescriptorCollection(model, ActionDescriptorCollection, requestContext, Url);
		// Callbacks run on a copy of the list inside the lock. Because the lock is re-entrant on
		// the same thread, a callback may call Register without breaking this enumeration.
		lock (Callbacks) Callbacks.ToList().ForEach(c => c(model, requestContext, Url));
		return model;
	}

	public virtual void Register(Action<SiteDescriptionModel, CmsRequestContext, IUrlHelper> getEndpointCallback)
	{
		lock (Callbacks) Callbacks.Add(getEndpointCallback);
	}

	public virtual void AddFromActionDescriptorCollection(SiteDescriptionModel description, IActionDescriptorCollectionProvider actionDescriptorCollection, CmsRequestContext requestContext, IUrlHelper Url)
	{
		// Without a request context there are no domains, so every action's authorization map
		// stays empty.
		var domains = requestContext?.DomainCache() ?? new List<QuaraNo.Cms.Entities.DomainEntity>();
		foreach (var action in actionDescriptorCollection.ActionDescriptors.Items.OfType<ControllerActionDescriptor>())
		{
			var authorization = new SiteDescriptionAuthorizationModel();
			// Controller-level attributes are read before action-level ones; both add to one map.
			foreach (var attribute in action.GetControllerAuthorizationRequired().Concat(action.GetActionRequiredAuthorizations()))
			{
				foreach (var domain in domains)
				{
					var ids = attribute.GetRequiredAuthorizations(requestContext.Services, domain);
					// A null result means the attribute requires nothing for that domain, so no
					// entry is made for it.
					if (ids == null) continue;
					if (!authorization.AuthorizationPerDomain.TryGetValue(domain.Id, out var list))
						authorization.AuthorizationPerDomain[domain.Id] = list = new List<uint>();
					// Except also removes duplicates, so the ids merge as a set; for example, a
					// list of {1,2} with ids {2,3,3} becomes {1,2,3}.
					list.AddRange(ids.Except(list));
				}
			}
			description.Urls.Add(new SiteDescriptionUrlModel
			{
				Title = $"{action.ControllerName}/{action.ActionName}",
				Url = Url?.Action(new UrlActionContext { Action = action.ActionName, Controller = action.ControllerName, Values = action.RouteValues }),
				Source = SiteDescriptionUrlSource.Action,
				AjaxRequest = action.MethodInfo.IsAjaxRequest(),
				SessionRequestValidator = action.MethodInfo.HasAttribute<SessionRequestValidatorAttribute>(),
				DebugOrBeta = action.MethodInfo.HasAttribute<DebugOrBetaEnvironmentAttribute>(),
				Authorization = authorization
			});
		}
	}
}
