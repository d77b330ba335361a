/*
 * Label helpers for model expressions. The CmsLabelFor overloads all funnel into the five-argument
 * form, which fills gaps with an empty id and generatedId false and passes Required on still
 * nullable. The label and localized helpers look up ICmsElementService on each call. When the
 * service is not registered, the label helper returns null and the localized helper wraps null in
 * an HtmlString.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html
{
    public static class LabelExtensions
    {
        public static string GetCmsLabelDisplayname<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression)
        {
            var provider = htmlHelper.GetService<Microsoft.AspNetCore.Mvc.ViewFeatures.ModelExpressionProvider>();
            // The cast needs the concrete MVC HtmlHelper<TModel> to reach ViewData, so any other
            // IHtmlHelper implementation throws InvalidCastException here.
            var me = provider.CreateModelExpression(((Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelper<TModel>)htmlHelper).ViewData, expression);
            // Falls back from the metadata display name to the property name and then to the last
            // segment of the expression text; for example, "Address.Street" gives Street.
            return me.Metadata.DisplayName ?? me.Metadata.PropertyName ?? provider.GetExpressionText(expression).Split('.').Last();
        }
        public static HtmlString CmsLocalized<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression)
        {
            var service = htmlHelper.GetService<ICmsElementService>();
            return new HtmlString(service?.Localized<TModel, TValue>(htmlHelper, expression));
        }
        public static HtmlString CmsLabelFor<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression)
        {
            return htmlHelper.CmsLabelFor<TModel, TValue>(expression, null, null, null);
        }
        public static HtmlString CmsLabelFor<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string? id)
        {
            return htmlHelper.CmsLabelFor<TModel, TValue>(expression, id, null, null);
        }
        public static HtmlString CmsLabelFor<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, bool? Required)
        {
            return htmlHelper.CmsLabelFor<TModel, TValue>(expression, null, null, Required);
        }
        public static HtmlString CmsLabelFor<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string? id, bool? Required)
        {
            return htmlHelper.CmsLabelFor<TModel, TValue>(expression, id, null, Required);
        }

        public static HtmlString CmsLabelFor<TModel, TValue>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string? id, bool? generatedId, bool? Required)
        {
            var service = htmlHelper.GetService<ICmsElementService>();
            return service?.LabelHelper(htmlHelper, expression, id ?? string.Empty, generatedId ?? false, Required);
        }
    }
}
