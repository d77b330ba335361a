/*
 * Builds a per-request CmsViewHelper and supplies the extender lists that customise views.
 * Extender types are found by scanning for implementations of each extender interface. Each
 * instance comes from the given service provider when it is registered there, and otherwise from
 * its parameterless constructor. Each of the three lists is built on its first request and reused
 * by this service for all later calls, so the provider passed on later calls is ignored.
 */
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Views;
using QuaraNo.Common;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Common.Exceptions;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using System;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;


namespace QuaraNo.Cms
{
	public class CmsViewHelperService
	{
		public readonly CultureHelper CultureHelper;
		public readonly ICmsViewHelperDefaults CmsViewHelperDefaults;
		public readonly ICmsViewDescriptorService CmsViewDescriptorService;

		public CmsViewHelperService(CultureHelper cultureHelper, ICmsViewHelperDefaults cmsViewHelperDefaults, ICmsViewDescriptorService cmsViewDescriptorService)
		{
			this.CultureHelper = cultureHelper;
			this.CmsViewHelperDefaults = cmsViewHelperDefaults;
			this.CmsViewDescriptorService = cmsViewDescriptorService;
		}

		protected List<ICmsConfigureViewHelper>? _cacheExtenders {
			get;
			set;
		}

		public virtual List<ICmsConfigureViewHelper> GetHelpers(IServiceProvider services)
		{
			return this._cacheExtenders ?? (this._cacheExtenders = (
					from type in TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureViewHelper>()
					select (services.GetService(type) ?? Activator.CreateInstance(type)) as ICmsConfigureViewHelper
				).ToList());
		}

		/// <summary>
		/// Throws when no CmsRequestContext is registered in services. The new helper is passed to
		/// each non-null extender in discovery order, so a later extender sees, and can overwrite,
		/// values set by an earlier one.
		/// </summary>
		public virtual CmsViewHelper CreateNewHelper(IServiceProvider services)
		{
			var requestContext = services.GetRequiredService<CmsRequestContext>();

			var helper = new CmsViewHelper(requestContext, this.CultureHelper, this.CmsViewHelperDefaults, CmsViewDescriptorService);

			var extenders = GetHelpers(services);
			foreach (var extender in extenders)
				if (extender != null)
					extender.ConfigureViewHelper(requestContext, helper);
			return helper;
		}

		protected List<ICmsConfigureViewHelperRenderEndOfView>? _cacheRenderEndOfView
		{
			get;
			set;
		}

		public virtual List<ICmsConfigureViewHelperRenderEndOfView> GetRenderEndOfViewHelpers(CmsRequestContext requestContext)
		{
			return GetRenderEndOfViewHelpers(requestContext.Services);
		}

		/// <summary>
		/// The request-context overload only forwards requestContext.Services. Like the view-helper
		/// list, this list is filled once and then shared by every request.
		/// </summary>
		public virtual List<ICmsConfigureViewHelperRenderEndOfView> GetRenderEndOfViewHelpers(IServiceProvider services)
		{
			return this._cacheRenderEndOfView ?? (this._cacheRenderEndOfView = (
				from type in TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureViewHelperRenderEndOfView>()
				select (services.GetService(type) ?? Activator.CreateInstance(type)) as ICmsConfigureViewHelperRenderEndOfView
				).ToList());
		}

		protected List<ICmsConfigureViewHelperRenderEndOfHead>? _cacheGetRenderEndOfHeadHelpers
		{
			get;
			set;
		}

		public virtual List<ICmsConfigureViewHelperRenderEndOfHead> GetRenderEndOfHeadHelpers(CmsRequestContext requestContext)
		{
			return GetRenderEndOfHeadHelpers(requestContext.Services);
		}

		/// <summary>
		/// Uses the same discovery and caching as the end-of-view list, but for types implementing
		/// the end-of-head interface.
		/// </summary>
		public virtual List<ICmsConfigureViewHelperRenderEndOfHead> GetRenderEndOfHeadHelpers(IServiceProvider services)
		{
			return this._cacheGetRenderEndOfHeadHelpers ?? (this._cacheGetRenderEndOfHeadHelpers = (
				from type in TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureViewHelperRenderEndOfHead>()
				select (services.GetService(type) ?? Activator.CreateInstance(type)) as ICmsConfigureViewHelperRenderEndOfHead
				).ToList());
		}
	}
}
