/*
 * Totals a field over the rows a query matches by projecting only that field into SumModel objects
 * and adding them in memory. A generic sum over any sequence uses dynamic addition.
 */
using System.Collections.Generic;
using System.Linq;
using static QuaraNo.Orm.Entities.SumEntityHelperExtensions;

namespace QuaraNo.Orm.Entities
{
    public static class SumEntityHelperExtensions
    {
        public static T Sum<T>(this EntityHelper entityHelper, Query query, iEntityField entityField) where T : struct
        {
            return entityHelper.Sum<T>(query, entityField.Field);
        }

        public static T Sum<T>(this EntityHelper entityHelper, Query query, iMetaDataField field) where T : struct
        {
            entityHelper.ValidateSchema(query);

            var mapping = new EntityProjectorMapping<SumModel<T>>();
            mapping.Add<T>(m => m.FieldValue, field);

            // The caller's query is changed: its field list now holds only the summed field.
            query.Fields.Clear();
            query.AddField(field);

            var result = entityHelper.FetchProjection<SumModel<T>>(mapping, query);
            T sum = default;

            // Dynamic addition is used because a generic T has no + operator. With no rows the
            // method returns default, such as 0.
            foreach (dynamic item in result)
            {
                sum += item.FieldValue;
            }

            return sum;
        }

        public static T DynamicSum<T>(this IEnumerable<T> source)
        {
            T sum = default;
            foreach (var item in source)
            {
                sum += (dynamic)item;
            }

            return sum;
        }

        public class SumModel<T> where T : struct
        {
            public T FieldValue { get; set; }
        }
    }
}
