/*
 * Json.NET converter that writes a number of hours as an "hh:mm" time string and reads such a
 * string back into a float-like value. Both writing and reading switch on the .NET type code of
 * the value or the target type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Extensions;

public class FloatToTimeSpanSerializer : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        string serializedValue;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Empty:
                writer.WriteNull();
                break;
            case TypeCode.Object:
                writer.WriteValue(EncryptedSerializer.Encryption.EncryptObject(value));
                break;
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                // The number is read as hours, so 1.5 becomes 01:30. "hh" is only the hours
                // component, so 25.5 hours (1 day 01:30) is written as 01:30.
                serializedValue = ConvertValue.To<float?>(value)?.HoursToTimeSpan()?.ToString(@"hh\:mm");
                if (serializedValue == null) // Serializer should write null, not an empty string
                    writer.WriteNull();
                else
                    writer.WriteValue(serializedValue);
                break;
            case TypeCode.DateTime:
                // Only the time of day is kept and the date part is dropped.
                writer.WriteValue(((DateTime)value).TimeOfDay.ToString(@"hh\:mm"));
                break;
            default:
                writer.WriteNull();
                break;
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var serializedValue = JToken.Load(reader).ToObject<string>();
        if (string.IsNullOrEmpty(serializedValue))
            return null;

        // Only Single, Double and Decimal targets produce a value; every other type, including
        // Object, reads as null.
        switch (Type.GetTypeCode(objectType.NormalizeFieldType()))
        {
            case TypeCode.Empty:
                return null;
            case TypeCode.Object:
                return null;
            case TypeCode.Single or TypeCode.Double or TypeCode.Decimal:
                return serializedValue.ToTimeSpan()?.SetAsFloat();
        }

        return null;
    }

    /// <summary>
    /// Accepts every type, so any member the converter is attached to is routed through it.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}
