/*
 * Keeps obsolete static entry points that build an element for a model property. Each one resolves
 * the CMS element service from the helper and forwards its arguments. The CreateElement overload
 * it calls depends on which optional pieces the caller supplies: attributes, and inner HTML
 * content.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

public class CmsElementHelper
{
    [Obsolete("Replace with CmsElementService from htmlHelper.GetCmsElementService")]
    public static HtmlString CreateXmlElement<TModel, TProperty>(HtmlElement element, IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
    {
        // GetCmsElementService caches the service in ViewData, so repeated calls that share the
        // same ViewData reuse one instance.
        var elementService = htmlHelper.GetCmsElementService();

        return elementService.CreateElement(htmlHelper, element, expression);
    }

    [Obsolete("Replace with CmsElementService from htmlHelper.GetCmsElementService")]
    public static HtmlString CreateXmlElement<TModel, TProperty>(HtmlElement element, IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object> htmlAttributes)
    {
        var elementService = htmlHelper.GetCmsElementService();

        return elementService.CreateElement(htmlHelper, element, expression, htmlAttributes);
    }

    [Obsolete("Replace with CmsElementService from htmlHelper.GetCmsElementService")]
    public static HtmlString CreateXmlElement<TModel, TProperty>(HtmlElement element, IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object> htmlAttributes, string htmlContent)
    {
        var elementService = htmlHelper.GetCmsElementService();
        return elementService.CreateElement(htmlHelper, element, expression, htmlAttributes, htmlContent);
    }
}
