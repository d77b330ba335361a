/*
 * Makes a header hold exactly the given value by removing any existing entry before appending,
 * then returns the same collection for chaining.
 */
namespace Microsoft.AspNetCore.Http;

public static class IHeaderDictionaryExtensions
{
    public static IHeaderDictionary AddOrReplace(this IHeaderDictionary collection, string key, string value)
    {
        if (collection.ContainsKey(key))
        {
            collection.Remove(key);
        }
        collection.Append(key, value);
        return collection;
    }
}
