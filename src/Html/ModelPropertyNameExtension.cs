/*
 * Asks the ICmsElementService from request services for the ID of the property the expression
 * selects, or returns null when none resolves.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html {
	public static class ModelPropertyNameExtension {
		public static string ModelPropertyName<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression) {
			return htmlHelper.GetService<ICmsElementService>()?.PropertyID(htmlHelper, expression);
		} 
	}
}
