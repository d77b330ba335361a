/*
 * Renders a model property as a div through the CMS element service; the two shorter overloads
 * only normalize their attributes into a dictionary and forward to the third.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace QuaraNo.Cms.Html;

public static class CmsDivHtmlHelperExtension
{
    public static HtmlString CmsDiv<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression)
    {
        // The cast selects the dictionary overload, and there the null is handed to the element
        // service unchanged.
        return CmsDiv(htmlHelper, expression, (IDictionary<string, object>)null);
    }
    public static HtmlString CmsDiv<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        object htmlAttributes)
    {
        return CmsDiv(htmlHelper, expression, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
    }

    public static HtmlString CmsDiv<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        IDictionary<string, object> htmlAttributes)
    {
        // No attributes are added or interpreted here.
        return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.Div, expression, htmlAttributes);
    }

}
