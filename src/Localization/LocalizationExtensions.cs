using System.Collections.Concurrent;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms.Localization
{
    /// <summary>
    /// Extensions for localization
    /// </summary>
    public static class LocalizationExtensions
    {
        /// <summary>
        /// gets localized string from custom localizer in the cms
        /// </summary>
        /// <typeparam name="T">decorated with <see cref="CommonDisplayNameAttribute"/></typeparam>
        /// <param name="htmlHelper">The web html helper.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static string GetLocalizedString<T>(this IHtmlHelper htmlHelper, string key) where T : class {
            // Cached per T for the process lifetime, including null results, so a T without a
            // localizer is never looked up again. The localizer comes from the request services of
            // the first call and is reused by later requests.
            ICmsStringLocalizer? localizationAttribute = localizationAttributeCache.GetOrAdd(typeof(T), (t) => {
                Type type = typeof(T);
                if (type.HasBaseClass<CommonDisplayNameAttribute>()) {
                    CommonDisplayNameAttribute? attribute = (CommonDisplayNameAttribute?)Activator.CreateInstance(type);
                    // Attribute types without both a resource type and a name yield no localizer.
                    if (attribute?.ResourceType == null || string.IsNullOrEmpty(attribute.Name)) {
                        return null;
                    }
                    type = attribute.ResourceType;
                }
                Type localizer = typeof(ICmsStringLocalizer<>).MakeGenericType(type);
                return htmlHelper.GetService(localizer) as ICmsStringLocalizer;
            });
            // Callers get null when no localizer is available for T.
            if (localizationAttribute == null) {
                return null;
            }
            return localizationAttribute[key];
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="htmlHelper">The helper.</param>
        /// <param name="type">The type.</param>
        /// <returns>Object</returns>
        public static object GetService(this IHtmlHelper htmlHelper, Type type) {
            // Resolves from the current request's service scope.
            return htmlHelper.ViewContext.HttpContext.RequestServices.GetService(type);
        }

        /// <summary>
        /// Cache for localization attributes
        /// </summary>
        private static ConcurrentDictionary<Type, ICmsStringLocalizer?> localizationAttributeCache = new ConcurrentDictionary<Type, ICmsStringLocalizer?>();
    }
}
