using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace QuaraNo.Cms
{
	public class CmsActionContextFactory : ICmsActionContextFactory
	{
		public readonly IServiceProvider ServiceProvider;

		public CmsActionContextFactory(
			IServiceProvider serviceProvider)
		{
			this.ServiceProvider = serviceProvider;
		}

		public virtual ActionContext ActionContext
		{
			get
			{
				// A registered ActionContext wins, then one on the current request; otherwise a fresh
				// one is built on every read, so callers should keep the result rather than read this
				// property repeatedly.
				var httpContext = this.ServiceProvider.GetService<IHttpContextAccessor>()?.HttpContext;
				return this.ServiceProvider.GetService<ActionContext>()
					?? (httpContext != null ? new ActionContext(httpContext, httpContext.GetRouteData(), new ActionDescriptor()) : CreateActionContext());
			}
		}

		/// <summary>
		/// Builds a context for use outside a live request, with an empty ActionDescriptor and
		/// request services pointing at the root provider.
		/// </summary>
		protected virtual ActionContext CreateActionContext()
		{
			var httpContext = new DefaultHttpContext()
			{
				RequestServices = ServiceProvider
			};
			return new ActionContext(httpContext, CreateRouteDataFromCachedRouter(), new ActionDescriptor());
		}

		public virtual RouteData CreateRouteDataFromCachedRouter()
		{
			var router = this.ServiceProvider.GetService<CmsCachedIRouter>();
			var result = new RouteData();
			// With no cached router registered, the route data has no routers, so URL generation
			// from this context has nothing to route through.
			if (router?.Router != null)
				result.Routers.Add(router.Router);
			return result;
		}
	}
}
