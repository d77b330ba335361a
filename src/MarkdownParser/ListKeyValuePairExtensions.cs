/*
 * Takes a named entry out of a key/value list, matching the key in any case, and converts its
 * value. E.g. width in [(Width, 300)] returns 300 and leaves the list empty.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.MarkdownParser
{
    public static class ListKeyValuePairExtensions
    {
        public static T? TryGetAndPopValue<T>(this List<KeyValuePair<string, string>> properties, string key)
        {
            if (properties.IsEmpty()) return default;

            var query = properties.Where(p => string.Equals(p.Key, key, StringComparison.InvariantCultureIgnoreCase));
            if (query != null)
            {
                KeyValuePair<string, string>? result = query.FirstOrDefault();
                // Only a pair that Remove actually takes out is converted, so an absent key gives
                // default.
                if (result.HasValue && properties.Remove(result.Value))
                    return ConvertValue.To<T>(result.Value.Value);
            }

            return default;
        }
    }
}
