// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): table and field metadata.
using System.Collections.Concurrent;
using System.Dynamic;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    public interface iMetaDataTable
    {
        iMetaDataField PrimaryKey { get; }
    }
    public interface iMetaDataField : iEntityField
    {
        iMetaDataTable Parent { get; }
    }

    /// <summary>One table: its columns (in declaration order), key and unique indexes.</summary>
    internal sealed class MetaTable : iMetaDataTable
    {
        internal readonly List<EntityField> Cols = new();
        internal readonly List<(string Name, EntityField[] Fields)> Uniques = new();
        internal EntityField Pk;
        public string Name { get; internal set; }
        public iMetaDataField PrimaryKey => Pk;
        public override string ToString() => Name;
    }
}

namespace QuaraNo.Orm.Entities
{
    public interface iEntityField
    {
        iMetaDataField Field { get; }
        Type FieldType { get; }
        uint? MaxLength { get; }
    }

    public class EntityField : iMetaDataField
    {
        internal EntityField(MetaTable table, string name, Type type, uint? maxLength, int index)
        { Table = table; Name = name; FieldType = type; MaxLength = maxLength; Index = index; StoreType = Nullable.GetUnderlyingType(type) ?? type; }
        internal readonly MetaTable Table;
        internal readonly int Index;
        internal readonly Type StoreType;
        public iMetaDataField Field => this;
        public Type FieldType { get; }
        public uint? MaxLength { get; }
        public string Name { get; }
        public iMetaDataTable Parent => Table;
        public object Aggregation(FieldAggregation aggregation) => new Aggregate(this, aggregation);
        public override string ToString() => Table.Name + "." + Name;

        public static Condition operator ==(EntityField f, object value) =>
            value == null ? new Condition(f, ConditionType.IsNull, null) : new Condition(f, value is System.Collections.IEnumerable && value is not string ? ConditionType.In : ConditionType.Eq, value);
        public static Condition operator !=(EntityField f, object value) =>
            value == null ? new Condition(f, ConditionType.IsNotNull, null) : new Condition(f, ConditionType.NotEq, value);
        public static Condition operator <(EntityField f, object value) => new Condition(f, ConditionType.Lt, value);
        public static Condition operator >(EntityField f, object value) => new Condition(f, ConditionType.Gt, value);
        public static Condition operator <=(EntityField f, object value) => new Condition(f, ConditionType.LtEq, value);
        public static Condition operator >=(EntityField f, object value) => new Condition(f, ConditionType.GtEq, value);
        public static Condition operator %(EntityField f, string likePattern) => new Condition(f, ConditionType.Like, likePattern);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    }

    /// <summary>An aggregate over the rows of a group (only COUNT of non-null values is used).</summary>
    internal sealed record Aggregate(EntityField Field, FieldAggregation Kind);

    public abstract class EntityFieldsBase<T> where T : EntityFieldsBase<T>
    {
        static MetaTable _table;
        static readonly object Sync = new();
        protected EntityFieldsBase() { }

        public static iMetaDataTable Table
        {
            get { RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle); InitFields(); return _table; }
        }

        /// <summary>Creates one EntityField per [EntityFieldDescription] property of T (idempotent).</summary>
        protected static void InitFields()
        {
            if (_table != null) return;
            lock (Sync)
            {
                if (_table != null) return;
                var t = new MetaTable { Name = typeof(T).GetCustomAttribute<EntityTableAttribute>()?.TableName ?? typeof(T).Name };
                var indexes = new List<(EntityFieldIndexAttribute A, EntityField F)>();
                foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    var d = p.GetCustomAttribute<EntityFieldDescriptionAttribute>();
                    if (d == null || !typeof(EntityField).IsAssignableFrom(p.PropertyType)) continue;
                    var f = new EntityField(t, d.Name ?? p.Name, d.FieldType ?? typeof(string), d.Length > 0 ? (uint)d.Length : null, t.Cols.Count);
                    t.Cols.Add(f);
                    if (d.PrimaryKey) t.Pk = f;
                    foreach (var ix in p.GetCustomAttributes<EntityFieldIndexAttribute>()) indexes.Add((ix, f));
                    p.SetValue(null, f);
                }
                t.Pk ??= t.Cols.FirstOrDefault(c => c.Name == "id");
                foreach (var (a, f) in indexes.Where(i => i.A.Unique))
                    t.Uniques.Add((a.Name, new[] { f }.Concat((a.AdditionalFields ?? []).Select(n => t.Cols.FirstOrDefault(c => c.Name == n))).Where(c => c is not null).ToArray()));
                _table = t;
            }
        }
    }

    public static class EntityFieldUtils
    {
        sealed class Recorder : DynamicObject
        {
            public string Name;
            public override bool TryGetMember(GetMemberBinder binder, out object result) { Name = binder.Name; result = null; return true; }
        }
        /// <summary>Returns the static field property of TFields that the selector names (x => x.DateModified).</summary>
        public static iEntityField GetEntityField<TFields>(Func<dynamic, object> selector)
        {
            var r = new Recorder();
            selector(r);
            RuntimeHelpers.RunClassConstructor(typeof(TFields).TypeHandle);
            return typeof(TFields).GetProperty(r.Name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as iEntityField;
        }
    }

    [AttributeUsage(AttributeTargets.Class)] public class EntityTableAttribute : Attribute { public string TableName { get; set; } }
    [AttributeUsage(AttributeTargets.Property)] public class EntityFieldDescriptionAttribute : Attribute
    { public string Name { get; set; } public Type FieldType { get; set; } public int Length { get; set; } public bool PrimaryKey { get; set; } public bool Null { get; set; } = true; public bool AutoGenerated { get; set; } }
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)] public class EntityFieldIndexAttribute : Attribute
    { public EntityFieldIndexAttribute() { } public EntityFieldIndexAttribute(string name) { Name = name; } public string Name { get; set; } public bool Unique { get; set; } public string[] AdditionalFields { get; set; } }
    [AttributeUsage(AttributeTargets.Property)] public class EntityFieldLastModifiedIndexAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)] public abstract class EntityFieldReferenceAttribute : Attribute
    { public abstract iEntityField Field { get; } public int Priority { get; set; } }
    [AttributeUsage(AttributeTargets.Enum)] public class EnumEntityFieldReferenceAttribute : Attribute
    { public EnumEntityFieldReferenceAttribute(Type fieldsType) { FieldsType = fieldsType; } public Type FieldsType { get; } }
    [AttributeUsage(AttributeTargets.Property)] public class EntityProjectorAttribute : Attribute
    { public EntityProjectorAttribute() { } public EntityProjectorAttribute(bool primaryKey) { PrimaryKey = primaryKey; } public bool PrimaryKey { get; } public Type EnumerableType { get; set; } public bool AlwaysDictionaryValueCast { get; set; } }
    [AttributeUsage(AttributeTargets.Property)] public class IgnoreEntityProjectorAttribute : Attribute { }

    public enum EntityRelationType { Default, OneToMany, OneToOneRevisit, INNER_JOIN, LEFT_JOIN, ForeignKeyLeftJoin }
    public abstract class EntityRelation
    {
        public iEntityField LocalKey { get; protected set; }
        public iEntityField ForeignKey { get; protected set; }
        public EntityRelationType RelationType { get; protected set; }
    }
    public class ForeignKeyRelation : EntityRelation
    {
        public ForeignKeyRelation(iEntityField localKey, iEntityField foreignKey) : this(localKey, EntityRelationType.Default, foreignKey) { }
        public ForeignKeyRelation(iEntityField localKey, EntityRelationType type, iEntityField foreignKey) { LocalKey = localKey; RelationType = type; ForeignKey = foreignKey; }
    }
}
