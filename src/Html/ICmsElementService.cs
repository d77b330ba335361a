/*
 * Builds HTML for model properties chosen by lambda expressions: a full element of a given
 * HtmlElement kind, a label, a localized text and a property id.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;


namespace QuaraNo.Cms.Html;

public interface ICmsElementService
{
    /// <summary>
    /// htmlAttributes and htmlContent are optional and default to null.
    /// </summary>
    HtmlString CreateElement<TModel, TProperty>(IHtmlHelper<TModel> htmlHelper, HtmlElement element, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object> htmlAttributes = null, string htmlContent = null);
    /// <summary>
    /// The nullable generatedId and required flags let callers leave those choices unset.
    /// </summary>
    HtmlString LabelHelper<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string id, bool? generatedId, bool? required);
    /// <summary>
    /// This overload also takes a CSS class for the label.
    /// </summary>
    HtmlString LabelHelper<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string id, bool? generatedId, bool? required, string Class);
    string Localized<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression);
    string PropertyID<TModel, TProperty>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression);
    /// <summary>
    /// This overload takes a ModelExpressionProvider instead of an IHtmlHelper, so it can be used
    /// where no helper exists.
    /// </summary>
    string PropertyID<TModel, TProperty>(ModelExpressionProvider modelExpression, Expression<Func<TModel, TProperty>> expression);
}
