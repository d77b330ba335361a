/*
 * IsValue is true only for a non-empty string that equals compare ordinally, so null or "" never
 * match.
 */
namespace QuaraNo.Cms.Requests;

public static class StringValidationExtension {
    public static bool IsValue(this string stringValue, string compare) =>
        !string.IsNullOrEmpty(stringValue) && stringValue == compare;
}
