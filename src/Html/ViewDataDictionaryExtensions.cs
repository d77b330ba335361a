/*
 * Reads ViewData entries by key and returns null, or the type's default, when the key is absent.
 * The generic form converts a value it finds through the To<T> helper instead of casting it.
 */
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using QuaraNo.Common;

namespace QuaraNo.Cms.Html
{
    public static class ViewDataDictionaryExtensions
    {
        public static object GetOrDefault(this ViewDataDictionary viewDataDictionary, string key)
        {
            if (viewDataDictionary.TryGetValue(key, out object content))
            {
                return content;
            }
            return null;
        }
        public static T GetOrDefault<T>(this ViewDataDictionary viewDataDictionary, string key)
        {
            if (viewDataDictionary.TryGetValue(key, out object content))
            {
                return content.To<T>();
            }
            return default;
        }
    }
}
