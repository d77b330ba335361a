/*
 * Renders views to strings, either directly or as tasks. The overloads add view data and then an
 * explicit ActionContext. ValidateExistenceView checks whether a view name resolves.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;

namespace QuaraNo.Cms;

public interface IViewRenderService
{
	string RenderToString(string viewName, object model);
	string RenderToString(string viewName, object model, ViewDataDictionary viewData);
	string RenderToString(ActionContext actionContext, string viewName, object model, ViewDataDictionary viewData);

	Task<string> RenderToStringAsync(string viewName, object model);
	Task<string> RenderToStringAsync(string viewName, object model, ViewDataDictionary viewData);
	Task<string> RenderToStringAsync(ActionContext actionContext, string viewName, object model, ViewDataDictionary viewData);

	/// <summary>
	/// Lets callers check a view name before rendering it, instead of failing during a render.
	/// </summary>
	bool ValidateExistenceView(string viewName);
}
