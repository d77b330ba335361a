// Stands in for the missing QuaraNo.Common library: string localizers and the display name attribute.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using QuaraNo.Common.Localization;

namespace QuaraNo.Common.Localization
{
    /// <summary>Looks up a translation; null when the key has none.</summary>
    public interface ICmsStringLocalizer
    {
        string this[string key] { get; }
    }

    public interface ICmsStringLocalizer<T> : ICmsStringLocalizer { }

    /// <summary>Wraps the framework localizer for resource type T.</summary>
    public class CmsStringLocalizer<T> : ICmsStringLocalizer<T>
    {
        protected readonly IStringLocalizer Localizer;

        public CmsStringLocalizer(IStringLocalizerFactory factory) { Localizer = factory.Create(typeof(T)); }

        public string this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key))
                    return null;
                var value = Localizer[key];
                return value.ResourceNotFound ? null : value.Value;
            }
        }
    }

    /// <summary>Display name Name, translated through the localizer of ResourceType.</summary>
    public class CommonDisplayNameAttribute : Attribute
    {
        public System.Type ResourceType { get; set; }
        public string Name { get; set; }
    }
}

namespace QuaraNo.Common
{
    public static class EnumDisplayNameExtensions
    {
        /// <summary>
        /// The display name of an enum member: CommonDisplayNameAttribute (localized through ICmsStringLocalizer&lt;ResourceType&gt;),
        /// else [Display]/[Description], else the member name.
        /// </summary>
        public static string GetDisplayName(this Enum value, IServiceProvider services)
        {
            if (value == null)
                return null;
            var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                return value.ToString();
            var common = field.GetCustomAttributes<CommonDisplayNameAttribute>(true).FirstOrDefault();
            if (common != null)
            {
                var name = string.IsNullOrEmpty(common.Name) ? field.Name : common.Name;
                if (common.ResourceType != null && services != null
                    && services.GetService(typeof(ICmsStringLocalizer<>).MakeGenericType(common.ResourceType)) is ICmsStringLocalizer localizer)
                    return localizer[name] ?? name;
                return name;
            }
            var display = field.GetCustomAttribute<DisplayAttribute>();
            if (display != null)
                return display.GetName() ?? field.Name;
            return field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
        }
    }
}
