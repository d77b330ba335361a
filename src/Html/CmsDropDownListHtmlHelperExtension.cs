using System.Collections.Concurrent;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace QuaraNo.Cms.Html;

public static class CmsDropDownListHtmlHelperExtension
{
    /// <summary>
    /// Shared for the whole process and keyed by UI culture and property, so each culture gets its
    /// own option texts.
    /// </summary>
    private static ConcurrentDictionary<(String Culture, PropertyInfo Property), List<SelectListItem>> _cacheSelectList = new ConcurrentDictionary<(String Culture, PropertyInfo Property), List<SelectListItem>>();
    private static List<SelectListItem> SelectListCached<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
    {
        // Only a direct property access such as m => m.Status is accepted; any other expression
        // shape throws here.
        var property = (expression.Body as MemberExpression).Member as PropertyInfo ?? throw new Exception("Propertyinfo is missing");

        // The cached lists are always sorted, unlike the uncached overloads below, which keep the
        // enum order.
        return _cacheSelectList.GetOrAdd((CultureInfo.CurrentUICulture.Name, property), (v) => SelectList(htmlHelper, v.Property, true));
    }

    private static List<SelectListItem> SelectList<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
    {
        var propertyInfo = (expression.Body as MemberExpression).Member as PropertyInfo;

        return SelectList(htmlHelper, propertyInfo);
    }

    private static List<SelectListItem> SelectList<TModel>(this IHtmlHelper<TModel> htmlHelper, PropertyInfo propertyInfo)
    {
        return SelectList(htmlHelper, propertyInfo, false);
    }

    /// <summary>
    /// Returns null for a missing or non-enum property. A nullable enum type gets an extra empty
    /// choice from FromEnum.
    /// </summary>
    private static List<SelectListItem> SelectList<TModel>(this IHtmlHelper<TModel> htmlHelper, PropertyInfo propertyInfo, Boolean sort)
    {
        if (propertyInfo != null)
        {
            var enumType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;

            if (enumType.IsEnum)
            {
                return htmlHelper.SelectList().FromEnum(enumType, propertyInfo.PropertyType.IsNullable(), false, sort);
            }
        }

        return null;
    }

    /// <summary>
    /// Dropdown with enums, the html tag "select is created.
    /// Example Model
    /// public enum TypeEnum
    /// {
    ///     [Description("With some text")]
    ///     Enum1 = 1,
    ///     [Description("With some text")]
    ///     Enum2 = 1,
    ///     [Description("With some text")]
    ///     Enum3 = 1
    /// }
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression)
    {
        // The only cached overload; an empty or null list renders the select with no options.
        var selectList = SelectListCached(htmlHelper, expression);

        if (!selectList.IsEmpty())
        {
            return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.DropDownList, expression, null, selectList.ListToOptions());
        }

        return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.DropDownList, expression, null, null);
    }

    /// <summary>
    /// Dropdown with enums, the html tag "select is created.
    /// Example Model
    /// public enum TypeEnum
    /// {
    ///     [Description("With some text")]
    ///     Enum1 = 1,
    ///     [Description("With some text")]
    ///     Enum2 = 1,
    ///     [Description("With some text")]
    ///     Enum3 = 1
    /// }
    ///  SelectList<TypeEnum>(htmlHelper) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByValues) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByEnumOrder) is useful
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        object htmlAttributes)
    {
        // Not cached, and the options stay in enum order.
        var selectList = SelectList(htmlHelper, expression);

        return CmsDropDownList(htmlHelper, expression, selectList, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
    }

    /// <summary>
    /// Dropdown with enums, the html tag "select is created.
    /// Example Model
    /// public enum TypeEnum
    /// {
    ///     [Description("With some text")]
    ///     Enum1 = 1,
    ///     [Description("With some text")]
    ///     Enum2 = 1,
    ///     [Description("With some text")]
    ///     Enum3 = 1
    /// }
    ///  SelectList<TypeEnum>(htmlHelper) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByValues) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByEnumOrder) is useful
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        List<SelectListItem> selectList)
    {
        // A null list is passed on; ListToOptions decides what it renders.
        return CmsDropDownList(htmlHelper, expression, selectList, (IDictionary<String, Object>)null);
    }



    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        List<SelectListItemExtended> selectList)
    {
        return CmsDropDownList(htmlHelper, expression, null, selectList.ListToOptions());
    }

    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        List<SelectListItemExtended> selectList,
        object htmlAttributes)
    {
        return CmsDropDownList(htmlHelper, expression, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes), selectList.ListToOptions());
    }
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        List<SelectListItem> selectList,
        object htmlAttributes)
    {
        return CmsDropDownList(htmlHelper, expression, selectList, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
    }

    /// <summary>
    /// Dropdown with enums, the html tag "select is created.
    /// Example Model
    /// public enum TypeEnum
    /// {
    ///     [Description("With some text")]
    ///     Enum1 = 1,
    ///     [Description("With some text")]
    ///     Enum2 = 1,
    ///     [Description("With some text")]
    ///     Enum3 = 1
    /// }
    ///  SelectList<TypeEnum>(htmlHelper) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByValues) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByEnumOrder) is useful
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        IDictionary<string, object> htmlAttributes)
    {
        // Passes no options, so a null list reaches ListToOptions.
        return CmsDropDownList(htmlHelper, expression, (List<SelectListItem>)null, htmlAttributes);
    }

    /// <summary>
    /// Dropdown with enums, the html tag "select is created.
    /// Example Model
    /// public enum TypeEnum
    /// {
    ///     [Description("With some text")]
    ///     Enum1 = 1,
    ///     [Description("With some text")]
    ///     Enum2 = 1,
    ///     [Description("With some text")]
    ///     Enum3 = 1
    /// }
    ///  SelectList<TypeEnum>(htmlHelper) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByValues) or SelectList<TypeEnum>(htmlHelper, SelectListHelper.ByEnumOrder) is useful
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        List<SelectListItem> selectList,
        IDictionary<string, object> htmlAttributes)
    {
        return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.DropDownList, expression, htmlAttributes, selectList.ListToOptions());
    }


    /// <summary>
    /// For custom dropdown
    /// </summary>
    public static HtmlString CmsDropDownList<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        Expression<Func<TModel, TProperty>> expression,
        IDictionary<string, object> htmlAttributes,
        string htmlContent)
    {
        return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.DropDownList, expression, htmlAttributes, htmlContent);
    }

}
