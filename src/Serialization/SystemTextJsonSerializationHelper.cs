/*
 * Holds System.Text.Json options built in the constructor and uses them for serializing and
 * deserializing; UseAsMvcSerializer applies the same defaults to MVC's JSON options.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QuaraNo.Cms.Serialization;

public class SystemTextJsonSerializationHelper
{
    public SystemTextJsonSerializationHelper()
    {
        DefaultSettings = CreateDefaultSettings();
    }

    public virtual System.Text.Json.JsonSerializerOptions DefaultSettings { get; protected set; }

    public virtual System.Text.Json.JsonSerializerOptions CreateDefaultSettings()
    {
        var settings = new System.Text.Json.JsonSerializerOptions();

        return SetDefaults(settings);
    }

    /// <summary>
    /// Unlike the Json.NET helper, names are written in camelCase and matched case-insensitively on
    /// read; nulls are omitted and enums are written as names. Returns the same instance, and each
    /// call appends another enum converter.
    /// </summary>
    public virtual System.Text.Json.JsonSerializerOptions SetDefaults(System.Text.Json.JsonSerializerOptions settings)
    {
        settings.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
        settings.PropertyNameCaseInsensitive = true;
        settings.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;

        settings.Converters.Add(new JsonStringEnumConverter());
        return settings;
    }

    public virtual string SerializeObject(object obj)
    {
        return System.Text.Json.JsonSerializer.Serialize(obj, DefaultSettings);
    }

    public virtual T DeserializeObject<T>(string json)
    {
        return System.Text.Json.JsonSerializer.Deserialize<T>(json, DefaultSettings);
    }

    public virtual void UseAsMvcSerializer(IMvcBuilder mvcBuilder, IServiceProvider serviceProvider)
    {
        mvcBuilder.AddJsonOptions(options =>
        {
            SetDefaults(options.JsonSerializerOptions);
        });
    }
}
