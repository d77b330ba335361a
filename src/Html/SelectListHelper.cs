/*
 * Builds drop-down item lists from plain lists, dictionaries, enums, ORM entity collections,
 * arbitrary models and site node trees. The list builders that take addEmpty put one blank item
 * first, then add one item per source element in source order; enums can optionally be sorted by
 * text. Enum display names in FromEnum come from the instance's ServiceProvider, while
 * ToIntValueDisplaynameDictionary uses the provider passed to it. Node trees are flattened
 * depth-first, with two dots of indentation per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.IO;
using QuaraNo.Common.Language;
using QuaraNo.Common.Localization;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Html;

public partial class SelectListHelper
{
    /// <summary>
    /// Used by FromEnum to resolve member display names when literal text is not requested.
    /// </summary>
    public readonly IServiceProvider ServiceProvider;

    public SelectListHelper(IServiceProvider services)
    {
        ServiceProvider = services;
    }

    /// <summary>
    /// Maps each enum member's integer value to its display name; a non-enum T throws.
    /// </summary>
    public Dictionary<int, string> ToIntValueDisplaynameDictionary<T>(IServiceProvider serviceProvider)
        where T : struct, IConvertible
    {
        Type enumType = typeof(T);
        bool isnull = enumType.IsNullable();
        enumType = enumType.NormalizeFieldType();
        if (!enumType.IsEnum) throw new Exception("Type must be an enum");

        var dic = new Dictionary<int, string>();
        foreach (Enum enumvalue in Enum.GetValues(enumType))
        {
            int value = enumvalue.To<int>();
            // Members that share a number keep the first one returned by Enum.GetValues. A null
            // display name falls back to the number, so a member with value 3 becomes "3".
            if (!dic.ContainsKey(value))
                dic.Add(value, enumvalue.GetDisplayName(serviceProvider) ?? value.ToString());
        }

        return dic;
    }

    public List<SelectListItem> FromList<T>(List<T> list)
    {
        return FromList(list, false);
    }

    /// <summary>
    /// Text and Value are both the element's ToString(), so a null element throws
    /// NullReferenceException.
    /// </summary>
    public List<SelectListItem> FromList<T>(List<T> list, bool addEmpty)
    {
        var templist = new List<SelectListItem>();
        if (addEmpty) templist.Add(new SelectListItem());
        foreach (var item in list)
        {
            object obj = item;
            templist.Add(new SelectListItem { Text = obj.ToString(), Value = obj.ToString() });
        }

        return templist;
    }

    public List<SelectListItem> FromDictionary<I, O>(Dictionary<I, O> list)
    {
        return FromDictionary(list, false);
    }

    /// <summary>
    /// Each key becomes the Value and each value becomes the Text; a null dictionary value gives a
    /// null Text.
    /// </summary>
    public List<SelectListItem> FromDictionary<I, O>(Dictionary<I, O> list, bool addEmpty)
    {
        var templist = new List<SelectListItem>();
        if (addEmpty) templist.Add(new SelectListItem());
        foreach (var item in list)
            templist.Add(new SelectListItem
            {
                Value = item.Key.ToString(),
                Text = item.Value != null ? item.Value.ToString() : null
            });

        return templist;
    }


    /// <summary>
    /// Literal mode uses the member name as the Text instead of its display name.
    /// </summary>
    public List<SelectListItem> FromEnumLiteral<T>(IServiceProvider services)
    {
        return FromEnum<T>(false, true);
    }

    public List<SelectListItem> FromEnumLiteral<T>(IServiceProvider services, bool addEmpty)
    {
        return FromEnum<T>(addEmpty, true);
    }


    public List<SelectListItem> FromEnum<T>()
    {
        return FromEnum<T>(false);
    }

    public List<SelectListItem> FromEnum<T>(bool addEmpty)
    {
        return FromEnum<T>(addEmpty, false);
    }

    public List<SelectListItem> FromEnum<T>(bool addEmpty, bool literal)
    {
        return FromEnum(typeof(T), addEmpty, literal);
    }

    public List<SelectListItem> FromEnum(Type enumtype, bool addEmpty, bool literal)
    {
        return FromEnum(enumtype, addEmpty, literal, false);
    }

    /// <summary>
    /// The Value is the member name, not its number, whether literal is set or not.
    /// </summary>
    public List<SelectListItem> FromEnum(Type enumtype, bool addEmpty, bool literal, bool sortText)
    {
        bool isnull = enumtype.IsNullable();
        enumtype = enumtype.NormalizeFieldType();
        if (!enumtype.IsEnum) throw new Exception("Type must be an enum");

        var templist = new List<SelectListItem>();
        if (addEmpty) templist.Add(new SelectListItem());
        foreach (Enum value in Enum.GetValues(enumtype))
        {
            var item = new SelectListItem
            {
                Text = !literal ? value.GetDisplayName(ServiceProvider) : value.ToString(),
                Value = value.ToString()
            };
            templist.Add(item);
        }

        // OrderBy's default string comparer sorts null first, so the blank item added by addEmpty
        // stays at the top after sorting.
        if (sortText) templist = templist.OrderBy(v => v.Text).ToList();

        return templist;
    }


    public List<SelectListItemExtended> FromCollection<T>(List<T> collection, iEntityField valueField, iEntityField textField) where T : iEntity
    {
        return this.FromCollection(collection, valueField, textField, false);
    }

    public List<SelectListItemExtended> FromCollection<T>(List<T> collection, iEntityField valueField, iEntityField textField, bool addEmpty) where T : iEntity
    {
        return this.FromCollection(collection, valueField, textField, addEmpty, (DataObjectDelegate<T>)null);
    }

    /// <summary>
    /// Value and text are read from the entity fields; dataObject, when given, fills DataProperty, and DataRecord keeps
    /// the entity.
    /// </summary>
    public List<SelectListItemExtended> FromCollection<T>(List<T> collection, iEntityField valueField, iEntityField textField, bool addEmpty, DataObjectDelegate<T> dataObject) where T : iEntity
    {
        var listItems = new List<SelectListItemExtended>();
        if (addEmpty) listItems.Add(new SelectListItemExtended());
        // A null collection yields only the optional blank item.
        if (collection != null)
            foreach (T item in collection)
                listItems.Add(new SelectListItemExtended
                {
                    Value = (item as EntityBase)?[valueField].AsString(),
                    Text = (item as EntityBase)?[textField].AsString(),
                    DataProperty = dataObject?.Invoke(item),
                    DataRecord = item
                });
        return listItems;
    }

    public delegate object DataObjectDelegate<in T>(T collectionItem);

    public List<SelectListItemExtended> FromModelList<T>(List<T> collection, DataObjectDelegate<T> valueDelegate,
        DataObjectDelegate<T> textDelegate, bool addEmpty)
        where T : new()
    {
        // Unlike FromCollection, a null collection is rejected here.
        if (collection == null) throw new NullReferenceException();

        var listItems = new List<SelectListItemExtended>();
        if (addEmpty) listItems.Add(new SelectListItemExtended());

        // Each delegate runs once per item, and its result is converted with AsString;
        // DataProperty is left unset.
        foreach (T item in collection)
            listItems.Add(new SelectListItemExtended
            {
                Value = valueDelegate(item).AsString(),
                Text = textDelegate(item).AsString(),
                DataRecord = item
            });
        return listItems;
    }


    public List<SelectListItem> NodeModelList(List<SiteNode> nodes, bool addEmpty)
    {
        var listItems = new List<SelectListItem>();

        if (addEmpty) listItems.Add(new SelectListItem());

        if (nodes != null)
            foreach (SiteNode item in nodes)
                AddNodeToList(listItems, item, 0);

        return listItems;
    }


    /// <summary>
    /// Recurses depth-first, so each node appears directly before its descendants.
    /// </summary>
    private void AddNodeToList(List<SelectListItem> list, SiteNode node, int identing)
    {
        string all = "";
        // Adds two dots per level, so a node at depth 2 is prefixed with "....".
        for (int i = 0; i < identing; i++) all += "..";

        list.Add(new SelectListItem
        {
            Text = string.Format("{2}{0} [{1}]", node.TitleMenu, node.ContentType, all),
            Value = node.Id.To<string>()
        });

        // A leaf node has no Children list.
        if (node.Children != null)
            foreach (SiteNode item in node.Children)
                AddNodeToList(list, item, identing + 1);
    }
}
