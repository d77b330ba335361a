/*
 * Json.NET converter that writes a SHA-256 hash of a value in place of the value itself. Reading
 * always yields null, and CanConvert accepts every type, so the converter applies wherever it is
 * attached.
 */
using Newtonsoft.Json;

using System;
using System.Globalization;

using QuaraNo.Common.Encryption;

namespace QuaraNo.Cms.Encryption;

/// <summary>
/// Simple sha256 value
/// </summary>
public class Sha256Serializer : Newtonsoft.Json.JsonConverter
{
    public static Cms.Common.EncrypedKeyhelper Encryption = null;

    /// <summary>
    /// Virtual, so a subclass can change how the text is hashed.
    /// </summary>
    public virtual string Sha256(string value)
    {
        return Hashing.SHA256Hash(value);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Empty:
                {
                    writer.WriteNull();
                    break;
                }
            // Objects are serialized to JSON with default settings, and that JSON text is hashed.
            case TypeCode.Object:
                {
                    var data = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                    writer.WriteValue(Sha256(data));
                    break;
                }
            default:
                {
                    // Other values are formatted with the invariant culture before hashing, so 1.5
                    // becomes "1.5" on every machine.
                    writer.WriteValue(Sha256(string.Create(CultureInfo.InvariantCulture, $"{value}")));
                    break;
                }
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return null;
    }

    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}
