/*
 * Parses and formats lengths. A trailing "%" marks a percentage and anything else is read as
 * pixels, with numbers in invariant culture.
 */
using System;
using System.Globalization;
using QuaraNo.Common;

namespace QuaraNo.Cms
{
    public struct Unit
    {
        private static readonly CultureInfo invariantCulture = CultureInfo.InvariantCulture;

        public enum UnitMeasurement
        {
            Pixel,
            Percentage
        }

        public float? Value { get; set; }

        public UnitMeasurement Measurement { get; set; }

        public static Unit Parse(string value)
        {
            // Null or empty input throws NullReferenceException rather than an argument exception.
            if (string.IsNullOrEmpty(value))
            {
                throw new NullReferenceException();
            }

            var isPercentage = value.EndsWith("%");
            // E.g. "50%" gives Percentage 50, and "1.5" gives Pixel 1.5 regardless of the current
            // culture.
            var unit = new Unit
                       {
                           Measurement = isPercentage ? UnitMeasurement.Percentage : UnitMeasurement.Pixel,
                           Value = (isPercentage ? value.Substring(0, value.Length - 1) : value).To<float?>(invariantCulture)
                       };


            return unit;
        }


        /// <summary>
        /// Returns an empty string when Value is null. Otherwise it returns the number, with "%"
        /// restored for percentages, so formatting reverses Parse.
        /// </summary>
        public override string ToString()
        {
            if (!Value.HasValue)
            {
                return string.Empty;
            }

            switch (Measurement)
            {
                case UnitMeasurement.Percentage:
                    return $"{Value.Value.ToString(invariantCulture)}%";
                default:
                    return Value.Value.ToString(invariantCulture);
            }
        }
    }
}
