/*
 * Builds a fluent set of options for the client-side jQuery autoLoadMoreForm plugin and emits the
 * JavaScript statement that starts it. Each setter stores one value and returns the same instance
 * so calls can be chained. A stored value is a URL, a form path, a column template, or a
 * JavaScript callback wrapped in JavascriptExpressionModel. Render reads every stored value once:
 * it registers the client scripts, picks between the string and expression variants, fills an
 * AutoLoadMoreOptionsModel and serializes it with Newtonsoft.Json after the selector expression.
 * Column templates go into the Template list inherited from the base class, while UrlHelper and
 * RequestContext are resolved lazily from the html helper given to the constructor.
 */
using System.Text;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

/// <summary>
/// M is the row model: AddTemplate and SetUniqueField take expressions typed on M, and Render
/// builds forms for M when only a path was given.
/// </summary>
public class AutoLoadMoreForm<M> : AutoLoadMoreRendererBase where M : new()
{
	/// <summary>
	/// Client callbacks set by the On*, Before* and Form* setters; Render copies each one unchanged
	/// into the matching option.
	/// </summary>
	private JavascriptExpressionModel renderHeader;
	private JavascriptExpressionModel renderView;
	private JavascriptExpressionModel renderViewDone;
	private JavascriptExpressionModel renderDone;
	private JavascriptExpressionModel onLoadStart;
	private JavascriptExpressionModel onLoadDone;
	private JavascriptExpressionModel onLoadError;
	private JavascriptExpressionModel onInitialLoadEmpty;
	private JavascriptExpressionModel onClick;
	private JavascriptExpressionModel beforeSend;
	private JavascriptExpressionModel beforeAddView;
	private JavascriptExpressionModel _onViewForm;
	private JavascriptExpressionModel _onCloseForm;
	private JavascriptExpressionModel _onFlexRowsSelector;
	private JavascriptExpressionModel onBeforeCreate;
	private JavascriptExpressionModel beforeNew;
	private JavascriptExpressionModel beforeDetails;
	private JavascriptExpressionModel formOptions;
	private JavascriptExpressionModel formEvents;
	private JavascriptExpressionModel formScript;
	private JavascriptExpressionModel newFormScript;
	private JavascriptExpressionModel onLoadSucces;

	/// <summary>
	/// Render sends the enum name in lower case, so the client receives "flexrows" by default or
	/// "default".
	/// </summary>
	public virtual AutoloadMoreLayout Layout { get; set; } = AutoloadMoreLayout.Flexrows;

	/// <summary>
	/// Render dereferences this without a check, so it must be set before Render is called; its
	/// Expression becomes the start of the emitted statement.
	/// </summary>
	public JavascriptExpressionModel jQuerySelector { get; set; }

	/// <summary>
	/// The helper is the only source for URL building, services, script registration and form
	/// creation in this class.
	/// </summary>
	public AutoLoadMoreForm(IHtmlHelper html)
	{
		htmlHelper = html;
	}

	/// <summary>
	/// When FormPath is non-empty, Render uses it to build the edit form, and any Form(script)
	/// value is ignored.
	/// </summary>
	protected virtual string FormPath { get; set; }
	protected virtual string FormNewPath { get; set; }

	/// <summary>
	/// Filled by Form&lt;T&gt; so the form is built from T at configuration time instead of from M
	/// in Render.
	/// </summary>
	protected virtual DynamicFormContainer FormContainer { get; set; }

	protected virtual DynamicFormContainer FormNewContainer { get; set; }

	/// <summary>
	/// Url is only used when UrlExpression is null; the same rule holds for the details and new URL
	/// pairs below.
	/// </summary>
	protected virtual string Url { get; set; }

	protected virtual JavascriptExpressionModel UrlExpression { get; set; }

	protected virtual string urlDetails { get; set; }

	protected virtual JavascriptExpressionModel UrlDetailsExpression { get; set; }

	protected virtual string urlBeforeNew { get; set; }

	private JavascriptExpressionModel UrlBeforeNewExpression { get; set; }

	protected virtual CmsAutoloadMoreLoadAndUpdate? LoadAndUpdate { get; set; }

	protected virtual string uniqueField { get; set; }

	protected virtual string defaultParentClass { get; set; }

	protected virtual string defaultClass { get; set; }

	protected virtual string columnElement { get; set; }

	protected string Sorting { get; set; }

	/// <summary>
	/// Render sends Direction only when Sorting is non-empty, so a direction without a sort column
	/// is dropped.
	/// </summary>
	protected bool? Direction { get; set; }

	protected bool? disableScrollLoading { get; set; }

	protected bool? disableObserver { get; set; }

	private bool? allowNew { get; set; }

	private bool? header { get; set; }

	private bool? initialLoad { get; set; }

	private JavascriptExpressionModel scrollElementSelector { get; set; }

	/// <summary>
	/// A BaseData template (basedataExpression) takes precedence over this object when both are
	/// set.
	/// </summary>
	private object basedata { get; set; }

	[System.Runtime.Serialization.IgnoreDataMember]
	private JavascriptExpressionModel basedataExpression { get; set; }

	private IHtmlHelper htmlHelper { get; set; }

	private List<AutoloadMoreHoverIcon> hoverMenu { get; set; }

	/// <summary>
	/// Tell the load event that requesttoken should be added to the request data
	/// </summary>
	protected virtual JavascriptExpressionModel beforeSendRequestTokenAutoload => new JavascriptExpressionModel
	{
		Expression = "function(autoloadMore, data) { $.extend(data, { SesReq: $('body').requestToken() }); }"
	};

	/// <summary>
	/// Tell the form to get the requesttoken when posted
	/// </summary>
	private JavascriptExpressionModel beforeSendRequestTokenForm => new JavascriptExpressionModel
	{
		Expression = "function($form, data) { $.extend(data, { SesReq: $('body').requestToken() }); }",
	};

	protected virtual Microsoft.AspNetCore.Mvc.IUrlHelper _urlHelper { get; set; }
	/// <summary>
	/// Created on first access and cached, so the Action overloads without an explicit helper all
	/// share one instance.
	/// </summary>
	public virtual Microsoft.AspNetCore.Mvc.IUrlHelper UrlHelper => _urlHelper ??= htmlHelper.UrlHelper();

	protected virtual CmsRequestContext _RequestContext { get; set; }
	/// <summary>
	/// Resolved once on first use; AddTemplate uses its Services to look up display names.
	/// </summary>
	public virtual CmsRequestContext RequestContext => _RequestContext ??= htmlHelper.RequestContext();

	public virtual AutoLoadMoreForm<M> SetColumnElement(string element)
	{
		columnElement = element;
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action(string url)
	{
		Url = url;
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action(Func<dynamic, HelperResult> script)
	{
		// Wraps the Razor template as a JavaScript expression that the client evaluates to get the
		// load URL, instead of a fixed string.
		UrlExpression = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action<C>(System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		// The URL is resolved now from the controller action expression, not when Render runs.
		Url = UrlHelper.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action<C>(Microsoft.AspNetCore.Mvc.IUrlHelper url, System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		Url = url.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action<C>(System.Linq.Expressions.Expression<Action<C>> action, object routeValue) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		Url = UrlHelper.Action<C>(action, routeValue);
		return this;
	}

	public virtual AutoLoadMoreForm<M> Action<C>(Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper, System.Linq.Expressions.Expression<Action<C>> action, object routeValue) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		Url = urlHelper.Action<C>(action, routeValue);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionDetails(string url)
	{
		urlDetails = url;
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionDetails(Func<dynamic, HelperResult> script)
	{
		UrlDetailsExpression = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionDetails<C>(System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		urlDetails = UrlHelper.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionDetails<C>(Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper, System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		urlDetails = urlHelper.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionNew(string url)
	{
		urlBeforeNew = url;
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionNew(Func<dynamic, HelperResult> script)
	{
		UrlBeforeNewExpression = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionNew<C>(System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		urlBeforeNew = UrlHelper.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionNew<C>(Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper, System.Linq.Expressions.Expression<Action<C>> action) where C : Microsoft.AspNetCore.Mvc.Controller
	{
		urlBeforeNew = urlHelper.Action<C>(action);
		return this;
	}

	public virtual AutoLoadMoreForm<M> ActionNew<TC>(Microsoft.AspNetCore.Mvc.IUrlHelper url, System.Linq.Expressions.Expression<Action<TC>> action, object routeValues) where TC : Microsoft.AspNetCore.Mvc.Controller
	{
		// A null helper falls back to the lazily created UrlHelper; the other ActionNew overloads
		// call the given helper directly.
		urlBeforeNew = (url ?? UrlHelper).Action<TC>(action, routeValues);
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetBeforeSendRequestToken(bool useToken)
	{
		// This flag feeds two hooks in Render: the form's onBeforeSend in the default form
		// options, and the loader's onBeforeSend when no OnBeforeSend callback was set.
		addBeforeSendRequestToken = useToken;
		return this;
	}

	private bool addBeforeSendRequestToken;

	public virtual AutoLoadMoreForm<M> Form(string path)
	{
		FormPath = path;
		return this;
	}

	public virtual AutoLoadMoreForm<M> Form<T>(string path) where T : new()
	{
		FormPath = path;
		// Builds the container from type T right away, which Render then uses instead of creating
		// one for M from the same path.
		FormContainer = htmlHelper.CreateDynamicFormFromView<T>(path);
		return this;
	}

	/// <summary>
	/// // Het formulier bijwerken naar een (modal) formulier. Method heeft standaard tag <script>
	/// </summary>
	public virtual AutoLoadMoreForm<M> Form(Func<dynamic, HelperResult> script)
	{
		// Only used when FormPath is empty, because Render prefers a form built from a path.
		formScript = JavascriptExpressionModel.Create(script);
		return this;
	}

	/// <summary>
	/// Resolve Sync Form from site.template.js
	/// </summary>
	public virtual AutoLoadMoreForm<M> ResolveForm(string formID)
	{
		// The formID is inserted as a single-quoted JavaScript literal, for example "edit" gives
		// function() { return $(this).resolveForm('edit'); }.
		formScript = JavascriptExpressionModel.Create("function() { return $(this).resolveForm('" + formID + "'); }");
		return this;
	}

	/// <summary>
	/// Het formulier wat gebruikt wordt nieuwe records op te voeren
	/// </summary>
	public virtual AutoLoadMoreForm<M> FormNew(string path)
	{
		FormNewPath = path;
		return this;
	}

	/// <summary>
	/// Het formulier wat gebruikt wordt nieuwe records op te voeren
	/// </summary>
	public virtual AutoLoadMoreForm<M> FormNew<T>(string path) where T : new()
	{
		FormNewPath = path;
		// As with Form<T>, this container replaces the one Render would otherwise build for M from
		// FormNewPath.
		FormNewContainer = htmlHelper.CreateDynamicFormFromView<T>(path);
		return this;
	}

	/// <summary>
	/// // Het formulier bijwerken naar een (modal) formulier. Method heeft standaard tag <script>
	/// </summary>
	public virtual AutoLoadMoreForm<M> FormNew(Func<dynamic, HelperResult> script)
	{
		newFormScript = JavascriptExpressionModel.Create(script);
		return this;
	}

	/// <summary>
	/// Opties voor het formulier dat gebruikt wordt
	/// </summary>
	public virtual AutoLoadMoreForm<M> FormEvents(Func<dynamic, HelperResult> template)
	{
		// Events only reach the client through the default form options, so they are ignored once
		// FormOptions is set.
		formEvents = JavascriptExpressionModel.Create(template);
		return this;
	}

	/// <summary>
	/// Opties voor het formulier dat gebruikt wordt
	/// </summary>
	public virtual AutoLoadMoreForm<M> FormOptions(Func<dynamic, HelperResult> template)
	{
		// A template set here replaces the whole default options object in Render, including
		// validation, trackChanges, the request token hook and FormEvents.
		formOptions = JavascriptExpressionModel.Create(template);
		return this;
	}

	public virtual AutoLoadMoreForm<M> AllowNew(bool allow)
	{
		allowNew = allow;
		return this;
	}

	public virtual AutoLoadMoreForm<M> AddHeader(bool header)
	{
		this.header = header;
		return this;
	}

	public virtual AutoLoadMoreForm<M> BaseData(object data)
	{
		basedata = data;
		return this;
	}

	public virtual AutoLoadMoreForm<M> BaseData(Func<dynamic, HelperResult> template)
	{
		basedataExpression = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> AddTemplate<TProperty>(System.Linq.Expressions.Expression<Func<M, TProperty>> expression, string label = null, float? WidthPercentage = null, string datatype = null, string cssClass = null, CssAlign? align = null, string sortable = null, bool? sort = null, AutoLoadMoreTemplateValueType? ValueType = null, bool wrap = false, string minWidth = null, bool? fill = null, Func<dynamic, HelperResult> onRenderDone = null)
	{
		// The MVC model expression provider turns the lambda into the dotted property path used as
		// the column's data key.
		var prov = this.htmlHelper.GetService<Microsoft.AspNetCore.Mvc.ViewFeatures.ModelExpressionProvider>();

		// For example, x => x.Customer.Name gives "Customer.Name".
		var value = prov.GetExpressionText(expression);

		if (label == null)
		{
			// A display name is looked up only when the body is a member access; any other
			// expression leaves label null, so the expression text is used as the label.
			if (expression.Body is System.Linq.Expressions.MemberExpression memberExpression)
			{
				label = memberExpression.GetDisplayName(RequestContext.Services);
			}
		}

		// Width 33.333f is formatted invariantly as "33.3%". An explicit ValueType wins over the
		// datatype string. With sort true and no sortable name, the column sorts on its data path;
		// with sort false, sortable is passed as given.
		this.Template.Add(new AutoLoadMoreTemplateItemModel()
		{
			data = value,
			label = label ?? value,
			width = WidthPercentage.HasValue ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}%", WidthPercentage.Value) : null,
			valuetype = ValueType ?? ConvertValue.To<AutoLoadMoreTemplateValueType?>(datatype),
			align = align,
			cssClass = cssClass,
			sortable = (sort.GetValueOrDefault() ? sortable ?? value : sortable),
			wrap = wrap,
			minWidth = minWidth,
			fill = fill,
			onRenderDone = onRenderDone == null ? null : JavascriptExpressionModel.Create(onRenderDone)
		});

		return this;
	}

	public AutoLoadMoreForm<M> AddTemplateRender(Func<dynamic, HelperResult> template, string Label = null, float? WidthPercentage = null, string datatype = null, string cssClass = null, CssAlign? align = null, string sortable = null, bool wrap = false, string minWidth = null, bool? fill = null, Func<dynamic, HelperResult> onRenderDone = null)
	{
		// A render column has no data path and no derived label; the client calls the render
		// callback to produce the cell content.
		Template.Add(new AutoLoadMoreTemplateItemModel()
		{
			label = Label,
			width = WidthPercentage.HasValue ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}%", WidthPercentage.Value) : null,
			render = JavascriptExpressionModel.Create(template),
			valuetype = ConvertValue.To<AutoLoadMoreTemplateValueType?>(datatype),
			align = align,
			cssClass = cssClass,
			sortable = sortable,
			wrap = wrap,
			minWidth = minWidth,
			fill = fill,
			onRenderDone = onRenderDone == null ? null : JavascriptExpressionModel.Create(onRenderDone)
		});

		return this;
	}

	public AutoLoadMoreForm<M> AddTemplateControl(Func<dynamic, HelperResult> template, string Label = null, float? WidthPercentage = null, string datatype = null, string cssClass = null, CssAlign? align = null, string sortable = null, bool wrap = false, string minWidth = null, bool? fill = null)
	{
		// Like AddTemplateRender, but the callback goes into renderControl, and this overload has
		// no onRenderDone hook.
		Template.Add(new AutoLoadMoreTemplateItemModel()
		{
			label = Label,
			width = WidthPercentage.HasValue ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}%", WidthPercentage.Value) : null,
			renderControl = JavascriptExpressionModel.Create(template),
			valuetype = ConvertValue.To<AutoLoadMoreTemplateValueType?>(datatype),
			align = align,
			cssClass = cssClass,
			sortable = sortable,
			wrap = wrap,
			minWidth = minWidth,
			fill = fill
		});

		return this;
	}

	public AutoLoadMoreForm<M> OnBeforeSend(Func<dynamic, HelperResult> template)
	{
		// A custom callback set here replaces the request-token callback that
		// SetBeforeSendRequestToken(true) would otherwise add.
		beforeSend = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnBeforeNew(Func<dynamic, HelperResult> template)
	{
		beforeNew = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnBeforeDetails(Func<dynamic, HelperResult> template)
	{
		beforeDetails = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> BeforeAddView(Func<dynamic, HelperResult> template)
	{
		beforeAddView = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnRenderHeader(Func<dynamic, HelperResult> template)
	{
		renderHeader = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnRenderView(Func<dynamic, HelperResult> template)
	{
		renderView = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnRenderViewDone(Func<dynamic, HelperResult> template)
	{
		renderViewDone = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnRenderDone(Func<dynamic, HelperResult> template)
	{
		renderDone = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnInitialLoadEmpty(Func<dynamic, HelperResult> template)
	{
		onInitialLoadEmpty = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnViewForm(Func<dynamic, HelperResult> template)
	{
		_onViewForm = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnCloseForm(Func<dynamic, HelperResult> template)
	{
		_onCloseForm = JavascriptExpressionModel.Create(template);
		return this;
	}

	public AutoLoadMoreForm<M> OnFlexRowsSelector(Func<dynamic, HelperResult> template)
	{
		_onFlexRowsSelector = JavascriptExpressionModel.Create(template);
		return this;
	}

	public virtual AutoLoadMoreForm<M> OnBeforeCreate(Func<dynamic, HelperResult> script)
	{
		onBeforeCreate = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> OnLoadStart(Func<dynamic, HelperResult> script)
	{
		onLoadStart = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> OnLoadSucces(Func<dynamic, HelperResult> script)
	{
		onLoadSucces = JavascriptExpressionModel.Create(script);
		return this;
	}

	/// <summary>
	/// The error flag makes any call to this method a compile error; Render still copies onLoadDone
	/// into the options.
	/// </summary>
	[Obsolete("Use OnRenderDone instead", true)]
	public virtual AutoLoadMoreForm<M> OnLoadDone(Func<dynamic, HelperResult> script)
	{
		onLoadDone = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> OnLoadError(Func<dynamic, HelperResult> script)
	{
		onLoadError = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual AutoLoadMoreForm<M> OnClick(Func<dynamic, HelperResult> template)
	{
		onClick = JavascriptExpressionModel.Create(template);
		return this;
	}

	public virtual AutoLoadMoreForm<M> InitialLoad(bool value)
	{
		initialLoad = value;
		return this;
	}

	public virtual AutoLoadMoreForm<M> AddHoverMenu(string Title, string Icon, Func<dynamic, HelperResult> onClick)
	{
		// The list is created on the first add, so hoverMenu stays null, not empty, when no icons
		// are added.
		if (hoverMenu == null)
		{
			hoverMenu = [];
		}

		hoverMenu.Add(new AutoloadMoreHoverIcon()
		{
			Title = Title,
			Icon = Icon,
			Click = JavascriptExpressionModel.Create(onClick)
		});

		return this;
	}

	public virtual AutoLoadMoreForm<M> SetSorting(string sorting)
	{
		Sorting = sorting;
		// The one-argument overload always sets Direction to true; use the two-argument overload
		// for the other direction.
		Direction = true;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetSorting(string sorting, bool direction)
	{
		Sorting = sorting;
		Direction = direction;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetDisableScrollLoading(bool value)
	{
		disableScrollLoading = value;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetDisableObserver(bool value)
	{
		disableObserver = value;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetLayout(AutoloadMoreLayout layout)
	{
		Layout = layout;
		return this;
	}

	public virtual AutoLoadMoreForm<M> ParentClass(string cssClass)
	{
		defaultParentClass = cssClass;
		return this;
	}

	public virtual AutoLoadMoreForm<M> DefaultClass(string cssClass)
	{
		defaultClass = cssClass;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetLoadAndUpdate(CmsAutoloadMoreLoadAndUpdate loadAndUpdate)
	{
		LoadAndUpdate = loadAndUpdate;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetUniqueField(string field)
	{
		uniqueField = field;
		return this;
	}

	public virtual AutoLoadMoreForm<M> SetUniqueField<TProperty>(System.Linq.Expressions.Expression<Func<M, TProperty>> expression)
	{
		// If GetProperty yields null for the expression, uniqueField is set to null.
		uniqueField = expression.GetProperty()?.Name;
		return this;
	}

	public virtual AutoLoadMoreForm<M> ScrollElementSelector(string selector)
	{
		// The selector is wrapped in double quotes so it is emitted as a JavaScript string
		// literal, for example #list becomes "#list".
		scrollElementSelector = JavascriptExpressionModel.Create(@"""" + selector + @"""");
		return this;
	}

	public virtual AutoLoadMoreForm<M> ScrollElementSelector(Func<dynamic, HelperResult> script)
	{
		// A script variant lets the client compute the scroll element instead of using a fixed
		// selector string.
		scrollElementSelector = JavascriptExpressionModel.Create(script);
		return this;
	}

	public virtual HtmlString Render()
	{
		// Both the plugin script and the form script are registered, because the plugin opens rows
		// in forms.
		htmlHelper.RequiresScript(eClientScript.AutoLoadMoreForm);
		htmlHelper.RequiresScript(eClientScript.Form);

		// Each expression variant wins over its string, and a form path wins over a form script.
		// Custom formOptions replace the defaults, and OnBeforeSend wins over the token callback.
		// For example, a null FormPath with Form(script) set sends the script as form, while a
		// non-empty FormPath sends FormContainer or a form built for M.
		var settings = new AutoLoadMoreOptionsModel
		{
			url = UrlExpression == null ? Url : UrlExpression,
			urlDetails = UrlDetailsExpression == null ? urlDetails : UrlDetailsExpression,
			urlBeforeNew = UrlBeforeNewExpression == null ? urlBeforeNew : UrlBeforeNewExpression,
			uniqueField = uniqueField,

			template = Template,
			columnElement = columnElement,

			defaultParentClass = defaultParentClass,
			defaultClass = defaultClass,
			sorting = Sorting,
			direction = string.IsNullOrEmpty(Sorting) ? null : Direction,

			layout = Layout.ToString().ToLowerInvariant(),

			form = string.IsNullOrEmpty(FormPath)
				? formScript
				: (FormContainer ?? htmlHelper.CreateDynamicFormFromView<M>(FormPath)),
			formNew = string.IsNullOrEmpty(FormNewPath)
				? newFormScript
				: (FormNewContainer ?? htmlHelper.CreateDynamicFormFromView<M>(FormNewPath)),
			formOptions = this.formOptions != null ? (object)this.formOptions : new AutoLoadMoreFormOptionsModel()
			{
				validation = true,
				trackChanges = true,
				onBeforeSend = addBeforeSendRequestToken ? beforeSendRequestTokenForm : null,
				events = formEvents
			},
			loadAndUpdate = LoadAndUpdate,
			allowNew = allowNew,
			addHeader = header,
			basedata = basedataExpression ?? basedata,
			onLoadStart = onLoadStart,
			onLoadSucces = onLoadSucces,
			onLoadDone = onLoadDone,
			onLoadError = onLoadError,
			onBeforeCreate = onBeforeCreate,
			onBeforeNew = beforeNew,
			onBeforeDetails = beforeDetails,
			renderView = renderView,
			renderHeader = renderHeader,
			renderViewDone = renderViewDone,
			hoverMenu = hoverMenu,
			beforeAddView = beforeAddView,
			renderDone = renderDone,
			initialLoadEmpty = onInitialLoadEmpty,
			initialLoad = initialLoad,
			scrollElement = scrollElementSelector,
			click = onClick,
			onBeforeSend = beforeSend != null ? beforeSend : addBeforeSendRequestToken ? beforeSendRequestTokenAutoload : null,
			onViewForm = _onViewForm,
			onCloseForm = _onCloseForm,
			onFlexRowsSelector = _onFlexRowsSelector,
			disableScrollLoading = disableScrollLoading,
			disableObserver = disableObserver
		};

		StringBuilder sb = new StringBuilder();
		// The result is a statement such as $('#list').autoLoadMoreForm({...}); with no script
		// tag. Because AppendFormat is used without arguments, braces in the selector expression
		// are parsed as format items.
		sb.AppendFormat(jQuerySelector.Expression).Append(".autoLoadMoreForm(").Append(Newtonsoft.Json.JsonConvert.SerializeObject(settings)).Append(");\n");
		// HtmlString is written without HTML encoding, so the serialized options reach the page as
		// they are.
		return new HtmlString(sb.ToString());
	}
}
