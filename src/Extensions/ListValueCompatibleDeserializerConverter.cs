/*
 * Json.NET converter that reads JSON normally and, when that fails for a List<T> target, accepts a
 * single value and wraps it in a one-element list. Writing uses the ordinary serialization of the
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaraNo.Cms.Extensions;

/// <summary>
/// JSON specified that assigned values should be "Values": ["1", "2"]
/// This will accept "Values": "1", and set the array
/// </summary>
public class ListValueCompatibleDeserializerConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        var token = JToken.FromObject(value, serializer);
        token.WriteTo(writer);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var token = JToken.Load(reader);
        try
        {
            // Normal conversion is tried first, so proper arrays and all non-list targets pass
            // through unchanged. If it fails, the error is swallowed and only the fallback decides
            // the result.
            return token.ToObject(objectType, serializer);
        }
        catch { }

        // Only the concrete List<> type qualifies; arrays, IList<T> or other collections return
        // null when normal conversion fails. For example, "Values": "1" for a List<string> gives
        // ["1"].
        if (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
        {
            var genericType = objectType.GetGenericArguments()[0];
            if (genericType != null)
            {
                try
                {
                    // The element is converted without the caller's serializer, so its settings
                    // and converters do not apply. A null element returns null rather than an
                    // empty list.
                    var deserialize = token.ToObject(genericType);
                    if (deserialize == null)
                        return null;
                    var list = Activator.CreateInstance(objectType) as IList;
                    list?.Add(deserialize);
                    return list;
                }
                catch {}
            }
        }

        return null;
    }

    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}
