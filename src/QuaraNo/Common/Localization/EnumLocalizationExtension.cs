/*
 * Maps each enum member's integer value to its localized display name for a given enum type.
 */
using QuaraNo.Common.Localization;

namespace QuaraNo.Common.Localization;

public static class EnumLocalizationExtension
{
    public static Dictionary<int, string> ToLocalizedDictionary(this Type enumType, IServiceProvider services)
    {
        var isNullable = enumType.IsNullable();
        enumType = enumType.NormalizeFieldType();
        if (!TypeExtension.IsEnum(enumType))
        {
            throw new Exception("Type must be an enum");
        }

        var dict = new Dictionary<int, string>();
        foreach (Enum enumItem in Enum.GetValues(enumType))
        {
            // Members sharing a numeric value give the same key, so Add throws on the second one.
            dict.Add(System.Convert.ToInt32(enumItem), enumItem.GetDisplayName(services));
        }
        return dict;
    }
}
