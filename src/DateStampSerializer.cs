/*
 * Newtonsoft converter that writes DateTime values as date stamps and reads them back from an
 * integer-shaped string. Values of other types are written and read as null.
 */
using System;
using QuaraNo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaraNo.Cms
{
    public class DateStampSerializer : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.DateTime:
                    writer.WriteValue(((DateTime)value).ToDateStamp());
                    break;
                default:
                    writer.WriteNull();
                    break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                                        JsonSerializer serializer)
        {
            var value = JToken.Load(reader).ToObject<string>();

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            switch (Type.GetTypeCode(objectType.NormalizeFieldType()))
            {
                case TypeCode.DateTime:
                    {
                        // The integer is split by decimal digits as yyyyMMdd: dividing by 10000
                        // gives the year, the middle two digits give the month and the last two
                        // give the day. A non-numeric string yields null, while an impossible
                        // month or day makes the DateTime constructor throw.
                        var d = value.To<int?>();
                        if (!d.HasValue)
                        {
                            return null;
                        }
                        return new DateTime(d.Value / 10000, (d.Value / 100) % 100, d.Value % 100);
                    }
            }

            return null;
        }

        /// <summary>
        /// Accepts every type, so attaching it to a member that is not a date turns that member
        /// into null both ways.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
    
}
