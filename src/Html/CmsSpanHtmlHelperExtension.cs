/*
 * Builds span elements bound to a model expression, and every overload ends in the CMS element
 * service's CreateElement with HtmlElement.Span. The CmsSpan overloads narrow down to the
 * dictionary form, converting an anonymous attribute object first. The CmsSpanControl overloads
 * first make sure the attributes carry a control class.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html
{
    public static class CmsSpanHtmlHelperExtension
    {
        public static HtmlString CmsSpanControl<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            // Uses the key "Class" and calls CmsSpan directly, so the merging loop in the other
            // CmsSpanControl overload does not run for this overload.
            var htmlAttributes = new Dictionary<string, object>() { { "Class", "control" } };
            return htmlHelper.CmsSpan<TModel, TProperty>(expression, (IDictionary<string, object>)htmlAttributes);
        }

        public static HtmlString CmsSpanControl<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object> htmlAttributes)
        {
            // When no class key exists, one is added with the value "control".
            if (htmlAttributes == null) { htmlAttributes = new Dictionary<string, object>(); }
            var hasClass = false;
            // The caller's dictionary is changed in place. The match ignores case, so a key
            // "CLASS" with value "btn" becomes "btn control" and no second class key is added.
            foreach (var k in htmlAttributes.Keys)
            {
                if (string.Equals(k, "class", StringComparison.OrdinalIgnoreCase))
                {
                    htmlAttributes[k] = htmlAttributes[k].ToString() + " control";
                    hasClass = true;
                }
            }
            if (!hasClass) { htmlAttributes["class"] = "control"; }
            return htmlHelper.GetCmsElementService().CreateElement<TModel, TProperty>(htmlHelper, HtmlElement.Span, expression, htmlAttributes);
        }

        public static HtmlString CmsSpan<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            return htmlHelper.CmsSpan<TModel, TProperty>(expression, (IDictionary<string, object>)null);
        }

        public static HtmlString CmsSpan<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression, object htmlAttributes)
        {
            // AnonymousObjectToHtmlAttributes turns an object such as new { data_id = 5 } into
            // dictionary keys, replacing underscores with hyphens to give data-id.
            return htmlHelper.CmsSpan<TModel, TProperty>(expression, Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }
        public static HtmlString CmsSpan<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object>? htmlAttributes)
        {
            return htmlHelper.GetCmsElementService().CreateElement<TModel, TProperty>(htmlHelper, HtmlElement.Span, expression, htmlAttributes);
        }
    }
}
