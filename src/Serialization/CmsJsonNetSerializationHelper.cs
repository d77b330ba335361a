/*
 * Holds the Json.NET settings used across the CMS: the constructor builds them and installs them
 * as JsonConvert's global defaults, the serialize and deserialize methods pass them explicitly,
 * and UseAsMvcSerializer applies the same defaults to MVC's own settings object. The nested
 * ContractResolver lets System.Text.Json JsonPropertyName attributes rename properties under
 * Json.NET too. Overrides of CreateDefaultSettings run inside this constructor, before a derived
 * constructor body.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;
using System.Text.Json.Serialization;

namespace QuaraNo.Cms.Serialization;

public class CmsJsonNetSerializationHelper
{
    public CmsJsonNetSerializationHelper()
    {
        DefaultSettings = CreateDefaultSettings();
       
        // The lambda reads DefaultSettings on every call, so a later reassignment is picked up;
        // constructing another instance replaces this process-wide hook.
        JsonConvert.DefaultSettings = () => DefaultSettings;
    }

    public virtual JsonSerializerSettings DefaultSettings { get; protected set; }
    public virtual JsonSerializerSettings CreateDefaultSettings()
    {
        var settings = new JsonSerializerSettings();

        return SetDefaults(settings);
    }

    /// <summary>
    /// Mutates and returns the given instance; calling it twice on the same settings adds a second
    /// enum converter.
    /// </summary>
    public virtual JsonSerializerSettings SetDefaults(JsonSerializerSettings settings)
    {
        settings.NullValueHandling = NullValueHandling.Ignore;
        settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
        settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
        settings.ContractResolver = new ContractResolver();

        // Enums are written by their declared names, while integer values are still accepted when
        // reading.
        settings.Converters.Add(new StringEnumConverter()
        {
            NamingStrategy = new DefaultNamingStrategy(),
            AllowIntegerValues = true
        });

        return settings;
    }

    public virtual string SerializeObject(object obj)
    {
        return JsonConvert.SerializeObject(obj, DefaultSettings);
    }

    public virtual string SerializeObject(object obj, Type type)
    {
        return JsonConvert.SerializeObject(obj, type, DefaultSettings);
    }

    public virtual T DeserializeObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, DefaultSettings);
    }

    public virtual object DeserializeObject(string json, Type type)
    {
        return JsonConvert.DeserializeObject(json, type, DefaultSettings);
    }

    public virtual void UseAsMvcSerializer(IMvcBuilder mvcBuilder, IServiceProvider serviceProvider)
    {
        mvcBuilder.AddNewtonsoftJson(opt =>
        {
            SetDefaults(opt.SerializerSettings);
        });
    }
    
    public class ContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            var attr = member.GetCustomAttribute<JsonPropertyNameAttribute>();
            if (attr != null)
            {
                // This runs after the base resolver, so the JsonPropertyName name wins over any
                // name the base resolver chose.
                property.PropertyName = attr.Name;
                return property;
            }
            
            return property;
        }
    }
}
