using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Views;

namespace QuaraNo.Cms.Html;

/// <summary>
/// Builds the client description of a (modal) form from a Razor view: the rendered markup, its model data and the
/// assets the view registered while rendering.
/// </summary>
public static class DynamicFormHelper
{
	static readonly Regex rxNonId = new Regex("[^a-z0-9]+", RegexOptions.Compiled);

	/// <summary>
	/// A stable form id from a view path, "~/Views/Account/Edit.cshtml" gives "views_account_edit".
	/// </summary>
	public static string ViewPathID(string viewPath)
	{
		if (string.IsNullOrEmpty(viewPath)) return null;
		var path = viewPath.TrimStart('~', '/');
		if (path.EndsWith(".cshtml", StringComparison.OrdinalIgnoreCase)) path = path.Substring(0, path.Length - 7);
		return rxNonId.Replace(path.ToLowerInvariant(), "_").Trim('_');
	}

	public static DynamicFormContainer CreateDynamicFormFromView<T>(this IHtmlHelper htmlHelper, string path) where T : new()
	{
		var requestContext = htmlHelper.RequestContext();
		var model = new T();
		var form = new DynamicFormContainer
		{
			Id = ViewPathID(path),
			data = model,
			Enc = FormViewEncoding.Base64,
			UID = requestContext.UniqueClientId("form"),
			NestedDataBinding = requestContext.GetService<ViewsDescriptionCache<DynamicFormViewAttribute>>()?.GetByPath(path) is { NestedDataBinding: DynamicFormNestedDataBinding.Inherit } ? nameof(DynamicFormNestedDataBinding.Inherit) : null
		};
		requestContext.CollectRegisteredAsset((rc, scripts, css, modules) =>
		{
			var html = rc.GetService<IViewRenderService>().RenderToString(htmlHelper.ViewContext, path, model, null);
			form.View = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(html));
			form.Scripts = scripts.FetchedList?.ToList();
			form.Css = css.FetchedList?.ToList();
			form.Modules = modules.FetchedList?.ToList();
		});
		return form;
	}
}
