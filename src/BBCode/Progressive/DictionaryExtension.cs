/*
 * Keeps only the parameters whose names appear in the tag's ParameterLimit, matched
 * case-insensitively, and copies them with their original keys into a new dictionary. Null input
 * gives null, and an empty ParameterLimit gives an empty dictionary.
 */
namespace QuaraNo.Cms.BBCode.Progressive;

public static class DictionaryExtension {


    /// <summary>
    /// Filters parameters to only those allowed by the BBTag's ParameterLimit.
    /// </summary>
    public static Dictionary<string, string> LimitParametersToTagLimit(
        this Dictionary<string, string> parameters, BBTag tag) {
        if (parameters == null)
            return null;
        var limited = new Dictionary<string, string>();

        foreach (var parameter in parameters) {
            if (tag.ParameterLimit.Any(p => string.Equals(p, parameter.Key, StringComparison.OrdinalIgnoreCase))) {
                limited.Add(parameter.Key, parameter.Value);
            }
        }
        return limited;
    }


}
