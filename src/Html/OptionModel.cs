/*
 * Turns the members of an enum into id/label options. Each option's Id is the member's integer
 * value, and its Label is the member's display name, resolved through the request's services.
 */
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Common;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms.Html;

public class OptionModel<T>
{
    public T Id { get; set; }
    public string Label { get; set; }
}


public static class OptionModelExtensions
{
    public static List<OptionModel<int>> EnumAsOptionModelList<T>(this CmsRequestContext requestContext) where T : struct
    {
        var enumType = typeof(T).NormalizeFieldType();
        // The struct constraint still allows non-enum types such as int, so this run-time check is
        // what rejects them.
        if (!enumType.IsEnum) throw new Exception("Type is not an enum");
        var list = new List<OptionModel<int>>();

        // Options follow Enum.GetValues order. Members that share a number each still produce
        // their own option with the same Id.
        foreach (Enum enumvalue in Enum.GetValues(enumType))
            list.Add(new OptionModel<int>
            {
                Id = enumvalue.To<int>(),
                Label = enumvalue.GetDisplayName(requestContext.GetService<IServiceProvider>())
            });

        return list;
    }
}
