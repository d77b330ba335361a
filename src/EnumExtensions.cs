/*
 * Turns an enum type into a list of value and label pairs, in Enum.GetValues order, with the
 * member name as the label. The disabled variant also flags members marked Obsolete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaraNo.Common;

namespace QuaraNo.Cms
{
    public static class EnumExtensions
    {
        public static List<KeyValueModel<M>> AsKeyValueModel<M>(this Type enumType) 
        {
            // A non-enum type throws ArgumentException rather than returning an empty list.
            if (!enumType.IsEnum) throw new ArgumentException("Type is not an enum");

            var enums = new List<KeyValueModel<M>>();
            foreach (var enumValue in Enum.GetValues(enumType))
            {
                enums.Add(new KeyValueModel<M>(enumValue.To<M>(), enumValue.ToString()));
            }
            return enums;
        }

        public static List<KeyValueDisabledModel<M>> AsKeyValueDisabledModel<M>(this Type enumType)
        {
            if (!enumType.IsEnum) throw new ArgumentException("Type is not an enum");
            var enums = new List<KeyValueDisabledModel<M>>();
            foreach (var enumValue in Enum.GetValues(enumType))
            {
                // The member is looked up by the value's name; if no member matches, this gives
                // null and the entry is treated as not disabled.
                var attHandler = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();

                enums.Add(new KeyValueDisabledModel<M>(enumValue.To<M>(), enumValue.ToString())
                {
                    Disabled = attHandler?.GetCustomAttribute<ObsoleteAttribute>() != null
                });
            }
            return enums;
        }
    }

    public class KeyValueDisabledModel<T> : KeyValueModel<T>
    {
        public KeyValueDisabledModel() : base()
        {

        }
        public KeyValueDisabledModel(T id, string label) : base(id, label)
        {
        }

        public bool Disabled { get; set; }
    }
}
