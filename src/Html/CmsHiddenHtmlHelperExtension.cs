/*
 * Renders a hidden input for a model property through the element service the helper returns from
 * GetCmsElementService. The three CmsHidden overloads accept no attributes, an anonymous object or
 * a dictionary, and all end in CreateElement with HtmlElement.Hidden.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html
{
    public static class CmsHiddenHtmlHelperExtension
    {
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static HtmlString CmsHidden<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            return htmlHelper.CmsHidden(expression, htmlAttributes: null);
        }

        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static HtmlString CmsHidden<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, object htmlAttributes)
        {
            // AnonymousObjectToHtmlAttributes turns underscores in property names into hyphens,
            // e.g. new { data_errorloc = "x" } arrives as "data-errorloc".
            return htmlHelper.CmsHidden(expression, Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }

        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static HtmlString CmsHidden<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, System.Collections.Generic.IDictionary<string, Object> htmlAttributes)
        {
            // The element is an input of type hidden, with id and name taken from the expression.
            // A caller Value becomes its value attribute, and no content is passed.
            return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.Hidden, expression, htmlAttributes, htmlContent: null);
        }
    }
}
