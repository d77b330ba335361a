// Stands in for the missing QuaraNo.Common library: settings helpers filled from configuration through [ConfigurationSetting].
using System.Reflection;
using Microsoft.Extensions.Configuration;

namespace QuaraNo.Common.Configuration;

/// <summary>
/// On construction every property carrying [ConfigurationSetting] is set from configuration key "section:AppSetting"
/// (just "AppSetting" when the section is null), else from the attribute's DefaultValue, converted with ConvertValue.
/// </summary>
public abstract class SettingsHelperBase
{
    /// <summary>The section read by helpers built without naming one.</summary>
    public const string DefaultSection = "cms";

    protected readonly IConfiguration Configuration;
    public string Section { get; }

    protected SettingsHelperBase(IConfiguration configuration) : this(DefaultSection, configuration) { }

    protected SettingsHelperBase(string section, IConfiguration configuration)
    {
        Section = section;
        Configuration = configuration;
        Load();
    }

    protected virtual void Load()
    {
        var done = new HashSet<string>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var type = GetType(); type != null && type != typeof(object); type = type.BaseType)
            foreach (var prop in type.GetProperties(flags))
            {
                if (prop.GetIndexParameters().Length != 0 || !done.Add(prop.Name))
                    continue;
                if (System.Attribute.GetCustomAttribute(prop, typeof(ConfigurationSettingAttribute), true) is not ConfigurationSettingAttribute setting)
                    continue;
                // An override without a setter: assign through the declaration that has one.
                var target = prop;
                for (var t = type; target.GetSetMethod(true) == null && t.BaseType != null; t = t.BaseType)
                    target = t.BaseType.GetProperty(prop.Name, flags) ?? target;
                if (target.GetSetMethod(true) == null)
                    continue;
                var raw = string.IsNullOrEmpty(setting.AppSetting) ? null : Configuration?[Section == null ? setting.AppSetting : $"{Section}:{setting.AppSetting}"];
                var value = !string.IsNullOrWhiteSpace(raw) ? ConvertValue.ConvertTo(prop.PropertyType, raw) : ConvertValue.ConvertTo(prop.PropertyType, setting.DefaultValue);
                target.SetValue(this, value);
            }
    }
}
