/*
 * Gets a title text for a model property chosen by an expression.
 */
using System;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html;

public interface ICmsElementTooltipHelper
{
    string GetTitle<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression);
}
