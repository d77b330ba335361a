/*
 * Supplies a tooltip title from the DescriptionAttribute on the property an expression selects,
 * and returns null when there is none or it is empty.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;

namespace QuaraNo.Cms.Html;

public class CmsElementDescriptionTitleHelper : ICmsElementTooltipHelper
{
    public virtual String GetTitle<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
    {
        return GetDescriptionFromExpression(expression);
    }

    public virtual String GetDescriptionFromExpression<TModel, TProperty>(Expression<Func<TModel, TProperty>> expression)
    {
        // Only direct member access qualifies; a body wrapped in a conversion, such as x =>
        // (object)x.Id, yields null, and so does a field member.
        if (expression.Body is not MemberExpression body)
        {
            return null;
        }

        if (body.Member is PropertyInfo propertyInfo)
        {
            var description = propertyInfo.GetCustomAttribute<DescriptionAttribute>()?.Description;

            if (!String.IsNullOrEmpty(description))
            {
                return description;
            }
        }

        return null;
    }
}
