/*
 * Single entry point for JSON in the CMS: every serialize, deserialize and MVC setup call goes to
 * the Json.NET helper, so its settings and global defaults decide the output. The System.Text.Json
 * helper is reachable through its public field.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace QuaraNo.Cms.Serialization;

public class CmsSerializationHelper
{
    public readonly CmsJsonNetSerializationHelper JsonNetSerializationHelper;
    public readonly SystemTextJsonSerializationHelper SystemTextJsonSerializationHelper;

    public CmsSerializationHelper(CmsJsonNetSerializationHelper jsonNetSerializationHelper, SystemTextJsonSerializationHelper systemTextJsonSerializationHelper)
    {
        JsonNetSerializationHelper = jsonNetSerializationHelper;
        SystemTextJsonSerializationHelper = systemTextJsonSerializationHelper;
    }

    public virtual string SerializeObject(object obj)
    {
        return JsonNetSerializationHelper.SerializeObject(obj);
    }

    public virtual string SerializeObject(object obj, Type type)
    {
        return JsonNetSerializationHelper.SerializeObject(obj, type);
    }

    public virtual T DeserializeObject<T>(string json)
    {
        return JsonNetSerializationHelper.DeserializeObject<T>(json);
    }

    public virtual object DeserializeObject(string json, Type type)
    {
        return JsonNetSerializationHelper.DeserializeObject(json, type);
    }

    /// <summary>
    /// Configures MVC through the Json.NET helper, so AddNewtonsoftJson makes MVC use the Json.NET
    /// formatters rather than System.Text.Json.
    /// </summary>
    public virtual void UseAsMvcSerializer(IMvcBuilder mvcBuilder, IServiceProvider serviceProvider)
    {
        JsonNetSerializationHelper.UseAsMvcSerializer(mvcBuilder, serviceProvider);
    }
}
