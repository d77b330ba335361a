/*
 * Every public method ends in Add, which registers a stylesheet and then a script on the view's
 * IHtmlHelper. Add resolves short names: a value starting with "~" or containing "//" is kept as
 * it is; a name with a slash goes under LibPath, and a bare file name goes under ScriptPath or
 * CssPath. A method whose library needs another calls that library's method first, so dependencies
 * are registered earlier. For example, AddFormTabs reaches jQuery through AddFormScript and
 * AddjQueryValidation before registering formtabs.js. Overriding one of the path properties moves
 * every file of that kind.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

/// <summary>
/// Catalogue of the client libraries a view can ask for (see ScriptHtmlHelperExtensions.ScriptUrl). Each method
/// registers the library's script, after the scripts it depends on, and its stylesheet where it has one, in the
/// request's asset containers. Third-party files live below LibPath, the CMS's own below ScriptPath/CssPath; a site
/// that keeps them elsewhere overrides these or a single method. Registered scoped, cached per request.
/// </summary>
public class CmsKnownScripts
{
	/// <summary>
	/// These are prefixes for third-party files, the CMS's own scripts and the CMS's own
	/// stylesheets; each must end with a slash, because Add concatenates directly.
	/// </summary>
	public virtual string LibPath => "~/lib/";
	public virtual string ScriptPath => "~/js/cms/";
	public virtual string CssPath => "~/css/cms/";

	protected virtual void Add(IHtmlHelper html, string script, string css = null)
	{
		// For example, "litepicker/litepicker.css" becomes "~/lib/litepicker/litepicker.css",
		// while "form.css" becomes "~/css/cms/form.css".
		if (css != null) html.RegisterCss(css.StartsWith("~") || css.Contains("//") ? css : (css.Contains('/') ? LibPath : CssPath) + css);
		// "app.js" becomes "~/js/cms/app.js"; an https URL contains "//" and is kept unchanged.
		if (script != null) html.RegisterScript(script.StartsWith("~") || script.Contains("//") ? script : (script.Contains('/') ? LibPath : ScriptPath) + script);
	}

	public virtual void AddjQuery(IHtmlHelper html) => Add(html, "jquery/jquery.min.js");
	public virtual void AddDayjs(IHtmlHelper html) => Add(html, "dayjs/dayjs.min.js");
	public virtual void AddQRCode(IHtmlHelper html) => Add(html, "qrcode/qrcode.min.js");
	/// <summary>
	/// dayjs is registered first because litepicker is registered after it.
	/// </summary>
	public virtual void LitePicker(IHtmlHelper html) { AddDayjs(html); Add(html, "litepicker/litepicker.js", "litepicker/litepicker.css"); }
	public virtual void Popper(IHtmlHelper html) => Add(html, "popper/popper.min.js");
	public virtual void Clipboard(IHtmlHelper html) => Add(html, "clipboard/clipboard.min.js");
	public virtual void InstantDrowDownList(IHtmlHelper html) { AddjQuery(html); Add(html, "instantdropdownlist.js", "instantdropdownlist.css"); }
	public virtual void Colorpicker(IHtmlHelper html) => Add(html, "colorpicker/colorpicker.min.js", "colorpicker/colorpicker.min.css");
	public virtual void AddImageArea(IHtmlHelper html) { AddjQuery(html); Add(html, "imgareaselect/jquery.imgareaselect.min.js", "imgareaselect/imgareaselect-default.css"); }
	public virtual void AddMarked(IHtmlHelper html) => Add(html, "marked/marked.min.js");
	/// <summary>
	/// The core file and its stylesheet are registered before the default UI file and its skin.
	/// </summary>
	public virtual void AddPhotoSwipe(IHtmlHelper html) { Add(html, "photoswipe/photoswipe.min.js", "photoswipe/photoswipe.css"); Add(html, "photoswipe/photoswipe-ui-default.min.js", "photoswipe/default-skin/default-skin.css"); }
	public virtual void AddjQueryValidation(IHtmlHelper html) { AddjQuery(html); Add(html, "jquery-validation/jquery.validate.min.js"); }
	public virtual void AddjQueryFileUpload(IHtmlHelper html) { AddjQuery(html); Add(html, "jquery-file-upload/jquery.fileupload.js"); }
	/// <summary>
	/// Registers the file-upload plugin, and through it jQuery, before uploadelement.js.
	/// </summary>
	public virtual void AddUploadElement(IHtmlHelper html) { AddjQueryFileUpload(html); Add(html, "uploadelement.js", "uploadelement.css"); }
	public virtual void AddUploadBar(IHtmlHelper html) { AddjQueryFileUpload(html); Add(html, "uploadbar.js", "uploadbar.css"); }
	public virtual void AddCheckboxDropdownlist(IHtmlHelper html) { AddjQuery(html); Add(html, "checkboxdropdownlist.js", "checkboxdropdownlist.css"); }
	public virtual void AddItemList(IHtmlHelper html) { AddjQuery(html); Add(html, "itemlist.js", "itemlist.css"); }
	public virtual void AddApplication(IHtmlHelper html) { AddjQuery(html); Add(html, "app.js"); }
	/// <summary>
	/// The resulting order is jQuery, app.js, leaflet, and then app.openstreetmaps.js.
	/// </summary>
	public virtual void AddOpenStreetMaps(IHtmlHelper html) { AddApplication(html); Add(html, "leaflet/leaflet.js", "leaflet/leaflet.css"); Add(html, "app.openstreetmaps.js"); }
	/// <summary>
	/// The Maps JavaScript API from Google, with the site owner's API key.
	/// </summary>
	public virtual void AddGoogleMaps(IHtmlHelper html) => Add(html, "https://maps.googleapis.com/maps/api/js?key=" + Uri.EscapeDataString(html.RequestContext().SiteOwner()?.GoogleMapsApi ?? ""));
	/// <summary>
	/// The resulting order is jQuery, app.js, the Maps API, and then app.googlemaps.js. The API URL
	/// contains "//", so Add keeps it; with no site owner or key, the key parameter is left empty.
	/// </summary>
	public virtual void AddAppGoogleMaps(IHtmlHelper html) { AddApplication(html); AddGoogleMaps(html); Add(html, "app.googlemaps.js"); }
	public virtual void AddSweetAlert(IHtmlHelper html) => Add(html, "sweetalert2/sweetalert2.min.js", "sweetalert2/sweetalert2.min.css");
	public virtual void AddDateTimePicker(IHtmlHelper html) { AddjQuery(html); Add(html, "datetimepicker/jquery.datetimepicker.full.min.js", "datetimepicker/jquery.datetimepicker.min.css"); }
	public virtual void AddFancyBox(IHtmlHelper html) { AddjQuery(html); Add(html, "fancybox/jquery.fancybox.min.js", "fancybox/jquery.fancybox.min.css"); }
	/// <summary>
	/// The thumbs helper is registered after fancybox, which registers jQuery first.
	/// </summary>
	public virtual void AddFancyboxThumbs(IHtmlHelper html) { AddFancyBox(html); Add(html, "fancybox/helpers/jquery.fancybox-thumbs.js", "fancybox/helpers/jquery.fancybox-thumbs.css"); }
	/// <summary>
	/// This registers jQuery twice, once through fancybox and once through the mouse wheel script.
	/// </summary>
	public virtual void AddFancyboxMousewheel(IHtmlHelper html) { AddFancyBox(html); AddMouseWheelScript(html); }
	public virtual void AddFancyboxSwipe(IHtmlHelper html) { AddFancyBox(html); Add(html, "fancybox/helpers/jquery.fancybox-swipe.js"); }
	public virtual void AddAutocompleteScript(IHtmlHelper html) { AddjQuery(html); Add(html, "autocomplete.js", "autocomplete.css"); }
	public virtual void AddPlaceholderScript(IHtmlHelper html) { AddjQuery(html); Add(html, "placeholder.js"); }
	/// <summary>
	/// Autocomplete and its jQuery are registered before placeholder.js.
	/// </summary>
	public virtual void AddAutoCompleteWithPlaceholderScript(IHtmlHelper html) { AddAutocompleteScript(html); AddPlaceholderScript(html); }
	/// <summary>
	/// The order is jQuery, validation, jQuery again, app.js, and then form.js.
	/// </summary>
	public virtual void AddFormScript(IHtmlHelper html) { AddjQueryValidation(html); AddApplication(html); Add(html, "form.js", "form.css"); }
	public virtual void AddAutoLoadMore(IHtmlHelper html) { AddjQuery(html); Add(html, "autoloadmore.js", "autoloadmore.css"); }
	/// <summary>
	/// autoloadmoreform.js comes last, after the scripts of both AddAutoLoadMore and AddFormScript.
	/// </summary>
	public virtual void AddAutoLoadMoreForm(IHtmlHelper html) { AddAutoLoadMore(html); AddFormScript(html); Add(html, "autoloadmoreform.js", "autoloadmoreform.css"); }
	public virtual void AddJQuerySortable(IHtmlHelper html) { AddjQuery(html); Add(html, "jquery-sortable/jquery-sortable.min.js"); }
	/// <summary>
	/// SortableJS has no jQuery dependency, unlike AddJQuerySortable.
	/// </summary>
	public virtual void AddJQuerySortableJS(IHtmlHelper html) => Add(html, "sortablejs/Sortable.min.js");
	public virtual void AddTree(IHtmlHelper html) { AddjQuery(html); Add(html, "tree.js", "tree.css"); }
	public virtual void AddOverlayScript(IHtmlHelper html) { AddjQuery(html); Add(html, "overlay.js", "overlay.css"); }
	public virtual void AddJsonScript(IHtmlHelper html) => Add(html, "json2/json2.min.js");
	public virtual void AddMouseWheelScript(IHtmlHelper html) { AddjQuery(html); Add(html, "jquery-mousewheel/jquery.mousewheel.min.js"); }
	/// <summary>
	/// A bare name with no slash resolves under ScriptPath, to "~/js/cms/unicode.js".
	/// </summary>
	public virtual void AddUnicodeScript(IHtmlHelper html) => Add(html, "unicode.js");
	public virtual void AddTemplateScript(IHtmlHelper html) { AddjQuery(html); Add(html, "template.js"); }
	public virtual void ResponsiveSlides(IHtmlHelper html) { AddjQuery(html); Add(html, "responsiveslides/responsiveslides.min.js", "responsiveslides/responsiveslides.css"); }
	public virtual void RequiresScript(IHtmlHelper html) => Add(html, "requirejs/require.js");
	/// <summary>
	/// The form scripts and their chain are registered before formtabs.js.
	/// </summary>
	public virtual void AddFormTabs(IHtmlHelper html) { AddFormScript(html); Add(html, "formtabs.js", "formtabs.css"); }
	public virtual void AddScrollHandles(IHtmlHelper html) { AddjQuery(html); Add(html, "scrollhandles.js", "scrollhandles.css"); }
	public virtual void AddSignals(IHtmlHelper html) => Add(html, "signals.js");
}
