using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Views;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms
{
	/// <summary>
	/// Container with variables used in the Cms MasterPage 
	/// These variable control things like the html meta header and script references.
	/// This container is used in Custom C# Pages, but unused by MasterPage Pages.
	/// However it can be used to set or get values in either case.
	/// </summary>
	public class CmsViewHelper
	{
		/// <summary>
		/// Values for one request; an instance is built per request by CmsViewHelperService.
		/// </summary>
		public readonly CmsRequestContext RequestContext;
		public readonly CultureHelper CultureHelper;
		public readonly ICmsViewHelperDefaults CmsViewHelperDefaults;
		public readonly ICmsViewDescriptorService CmsViewDescriptorService;
		public readonly bool ValidateLayoutViewPath;

		public CmsViewHelper(CmsRequestContext requestContext, CultureHelper cultureHelper, ICmsViewHelperDefaults viewHelperDefaults, ICmsViewDescriptorService cmsViewDescriptorService)
		{
			this.RequestContext = requestContext;
			this.CultureHelper = cultureHelper;
			this.CmsViewHelperDefaults = viewHelperDefaults;
			this.CmsViewDescriptorService = cmsViewDescriptorService;
		}

		public virtual int? StatusCode { get; set; }
		public virtual Exception Exception { get; set; }
		public virtual string BaseHref { get; set; }
		public virtual string RequestedUrl { get; set; }
		/// <summary>
		/// Defaults for the viewport meta tag; they are written as strings straight into the
		/// markup.
		/// </summary>
		public virtual string InitialScale { get; set; } = "1.0";
		public virtual string MaxScale { get; set; } = "2.0";
		public virtual string UserScalable { get; set; } = "yes";
		public virtual CssClassContainer BodyClass { get; set; }
		public virtual bool IsAjaxRequest { get; set; }
		public virtual string Favicon { get; set; }

		/// <summary>
		/// Associates an Nested MasterPage file with a MasterPage that is used for a specific node type
		/// </summary>
		public virtual string? Layout { get; set; }

		public virtual SiteNode ActionNode { get; set; }

		/// <summary>
		/// See DisableChartPartial in ClientModuleSettings
		/// </summary>
		public virtual bool DisableSocialMedia { get; set; }
		/// <summary>
		/// RenderAnalytics Setting that can be turned off, if an action wants to disable it, perhaps if it already renders analytics in its own view, 
		/// that we do not want the master-page to render on its behalf
		/// </summary>
		public virtual bool DisableTracking { get; set; }
		/// <summary>
		/// Validates page cache, if a folder is "newer" than the file its generated from, the cached file is removed, and we regenerate the content
		/// This needs to be disabled, when user-logged in, or on ajax/partial views, that doesnt do page output caching anyway
		/// </summary>
		public virtual bool DisablePageCachedValidation { get; set; }
		public virtual bool DisableCaching { get; set; }
		public virtual bool DisableIndexing { get; set; }
		[Obsolete("Replace with disable indexing")]
		public virtual bool DisableIndex { get { return DisableIndexing; } }
		[Obsolete("Floc is deprecated", true)]
		public virtual bool? DisableFLoC { get; set; }

		public virtual bool? ClientDebugging { get; set; }
		public virtual bool DontEncapsulate { get; set; }

		/// <summary>
		/// Built lazily on first read from the request context and culture helper; assigning null
		/// makes the next read build it again.
		/// </summary>
		protected AppClientCultureSettingsModel? _clientCultureSettings;
		public virtual AppClientCultureSettingsModel ClientCultureSettings { get { return _clientCultureSettings ?? (_clientCultureSettings = new AppClientCultureSettingsModel(this.RequestContext, this.CultureHelper)); } set { _clientCultureSettings = value; } }

		/// <summary>
		/// The head and body collections stay null until something is added, so renderers must
		/// handle null as "nothing to render".
		/// </summary>
		public virtual HashSet<string>? HeadSectionsPartialViews { get; protected set; }
		public virtual HashSet<Action<IHtmlHelper, object>>? HeadSectionsHtmlHelperDelegates { get; protected set; }
		protected virtual HashSet<Func<object, HelperResult>>? _headSections { get; set; }
		/// <summary>
		/// Empty or null names are ignored, and a HashSet means the same partial added twice
		/// renders once.
		/// </summary>
		public virtual HtmlString AddHeadSection(string partialName)
		{
			if (!string.IsNullOrEmpty(partialName))
			{
				(HeadSectionsPartialViews ?? (HeadSectionsPartialViews = new HashSet<string>())).Add(partialName);
			}
			return HtmlString.Empty;
		}
		/// <summary>
		/// Delegates are deduplicated by reference, so the same callback added twice is kept once,
		/// while two identical lambdas created separately are both kept.
		/// </summary>
		public virtual HtmlString AddHeadSection(System.Action<IHtmlHelper, object> callback)
		{
			if (callback != null)
			{
				(HeadSectionsHtmlHelperDelegates?? (HeadSectionsHtmlHelperDelegates = new HashSet<Action<IHtmlHelper, object>>())).Add(callback);
			}
			return HtmlString.Empty;
		}
		/// <summary>
		/// Returns an empty HtmlString so it can be called inline from Razor without writing
		/// output.
		/// </summary>
		public virtual HtmlString AddHeadSection(System.Func<object, HelperResult> template)
		{
			if (template != null)
			{
				(_headSections ?? (_headSections = new HashSet<Func<object, HelperResult>>())).Add(template);
			}
			return HtmlString.Empty;
		}
		public virtual HashSet<Func<object, HelperResult>>? HeadSections { get { return this._headSections; } }
		protected virtual HashSet<Func<object, HelperResult>>? _bodySections { get; set; }
		/// <summary>
		/// Returns null rather than HtmlString.Empty, which Razor writes as nothing when called
		/// inline.
		/// </summary>
		public virtual string AddBodySection(System.Func<object, HelperResult> template)
		{
			if (template == null)
				return null;
			if (this._bodySections == null)
				_bodySections = new HashSet<System.Func<object, HelperResult>>();
			_bodySections.Add(template);
			return null;
		}

		public virtual HashSet<Func<object, HelperResult>>? BodySections { get { return this._bodySections; } }
		public virtual bool PortalLayoutHideNavigation { get; set; }

		public virtual bool ValidateViewExists(string viewPath)
		{
			return this.CmsViewDescriptorService.ViewExists(viewPath);
		}
	}

	public class CmsViewHelperDefaults : ICmsViewHelperDefaults
	{
		public string? DefaultNodeView { get; set; }
		public string? ErrorPage { get; set; }
		public string? ErrorPageView { get; set; }
		public string? LoginRedirect { get; set; }
		public string? LoginView { get; set; }
		public string? LoginViewOverride { get; set; }
		public string? LoginFormView { get; set; }
		public string? LoginRestorePath { get; set; }
		public string? SessionExpireView { get; set; }
		public string? DefaultPortalPath { get; set; }
		public string? DefaultPortalView { get; set; }
		public string? DefaultLayout { get; set; }
		public string? DefaultCmsLayout { get; set; }
		public string? DefaultCmsTemplate { get; set; }
		public string? DefaultAvatarVirtualPath { get; set; }
		public string? DefaultAvatarPath { get; set; }
		public string? CookieMessageHandlerPath { get; set; }
		public string? CookieMessageView { get; set; }
		public string? CookieAcceptForm { get; set; }
		public string? PrivacyNodeLabel { get; set; }
		public string? BrowserNotCompatibleAction { get; set; }
		public ClientModulePathContainer? DefaultModules { get; set; }
		public ScriptPathContainer? DefaultScripts { get; set; }
		public CssPathContainer? DefaultStyles { get; set; }
		public string? RequestPasswordView { get; set; }
		public string? RequestPasswordFormView { get; set; }
		public string? EmailLayoutView { get; set; }
		public string? PasswordChangeRequestForm { get; set; }
		public string? HomePath { get; set; }
		public string? RequestPasswordMailView { get; set; }
		public string? PasswordChangeRequestView { get; set; }
	}
}
