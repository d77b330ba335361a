// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): entities and their extensions.
using System.Reflection;

namespace QuaraNo.Orm.Entities
{
    public interface iEntity { iMetaDataTable MetaDataTable { get; } }

    /// <summary>One row: values by column (in the column's storage type), the set of assigned fields, and whether it is stored.</summary>
    public abstract class EntityBase : iEntity
    {
        internal readonly MetaTable Table;
        internal object[] Values;
        internal bool[] Assigned;
        bool _new = true;

        protected EntityBase(iMetaDataTable table) { Table = (MetaTable)table; Values = new object[Table.Cols.Count]; Assigned = new bool[Values.Length]; }
        [Newtonsoft.Json.JsonIgnore] public iMetaDataTable MetaDataTable => Table;

        EntityField Col(iEntityField field) => field?.Field is EntityField f && f.Table == Table ? f : null;

        public T GetValue<T>(iEntityField field) => Col(field) is { } f && Conv.To(typeof(T), Values[f.Index]) is { } v ? (T)v : default;

        public object this[iEntityField field] { get => Col(field) is { } f ? Values[f.Index] : null; set => SetValue(field, value); }

        /// <summary>Stores the value converted to the column type; returns true when it changed. A new entity records every assignment.</summary>
        public bool SetValue(iEntityField field, object value)
        {
            var f = Col(field) ?? throw new ArgumentException($"{field?.Field} is not a column of {Table.Name}");
            var v = Conv.To(f.StoreType, value);
            bool changed = !Equals(Values[f.Index], v);
            Values[f.Index] = v;
            if (changed || _new) Assigned[f.Index] = true;
            return changed;
        }

        /// <summary>Loads the columns of this table from a joined row; existing only when the key has a value.</summary>
        public void SetValues(Dictionary<iMetaDataField, object> values)
        {
            foreach (var c in Table.Cols) if (values.TryGetValue(c, out var v)) Values[c.Index] = Conv.To(c.StoreType, v);
            Loaded(Values[Table.Pk.Index] != null);
        }

        /// <summary>Copies the values of another entity; this one stays new.</summary>
        public void SetValues(EntityBase other) { foreach (var c in Table.Cols) SetValue(c, other[c]); }

        internal void Loaded(bool existing) { _new = !existing; Array.Clear(Assigned); }

        public bool IsDirty => Assigned.Any(a => a);
        public bool IsNew => _new;
        public bool IsExisting => !_new;
        public ProviderResult Save(EntityHelper helper) => helper.Save(this);
    }

    public static class EntityExtensions
    {
        public static bool Exists(this iEntity entity) => entity is EntityBase e && e.IsExisting;
        /// <summary>Truncates to the column's length.</summary>
        public static string Max(this string value, iEntityField field) => value != null && field?.MaxLength is uint m && value.Length > m ? value[..(int)m] : value;
        /// <summary>Trims and truncates to the column's length.</summary>
        public static string NormalizeResponse(this string value, iEntityField field) => value?.Trim().Max(field);
        public static IEnumerable<EntityFieldReferenceAttribute> EntityFieldReferences(this MemberInfo member) =>
            Attribute.GetCustomAttributes(member, typeof(EntityFieldReferenceAttribute), true).Cast<EntityFieldReferenceAttribute>();
    }
}
