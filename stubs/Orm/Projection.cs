// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): projecting query rows onto models.
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;

namespace QuaraNo.Orm.Entities
{
    /// <summary>How a model type is filled from rows: scalar properties, scalar lists and nested model lists (by their key).</summary>
    internal sealed class ProjectionPlan
    {
        sealed record Prop(PropertyInfo P, EntityField[] Fields, Type Element, ProjectionPlan Nested);
        readonly Type _type;
        Prop _key;
        readonly List<Prop> _props = new();
        static readonly Dictionary<Type, ProjectionPlan> Cache = new();

        ProjectionPlan(Type type) { _type = type; }

        internal static ProjectionPlan For(Type type)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue(type, out var plan)) return plan;
                Cache[type] = plan = new ProjectionPlan(type);
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).GroupBy(p => p.Name).Select(g => g.First()))
                {
                    if (p.GetIndexParameters().Length > 0 || Attribute.IsDefined(p, typeof(IgnoreEntityProjectorAttribute), true)) continue;
                    var fields = p.EntityFieldReferences().OrderBy(a => a.Priority).Select(a => a.Field?.Field as EntityField).Where(f => f is not null).ToArray();
                    var proj = (EntityProjectorAttribute)Attribute.GetCustomAttribute(p, typeof(EntityProjectorAttribute), true);
                    var element = p.PropertyType != typeof(string) && p.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(p.PropertyType) ? p.PropertyType.GetGenericArguments()[0] : null;
                    Prop prop;
                    if (element != null && fields.Length == 0 && proj != null) prop = new Prop(p, fields, element, For(proj.EnumerableType ?? element));
                    else if (fields.Length > 0) prop = new Prop(p, fields, element, null);
                    else continue;
                    plan._props.Add(prop);
                    if (proj?.PrimaryKey == true && fields.Length > 0) plan._key ??= prop;
                }
                return plan;
            }
        }

        internal IEnumerable<EntityField> AllFields() => _props.SelectMany(p => p.Nested?.AllFields() ?? p.Fields).Distinct();

        static object First(Prop p, Func<EntityField, object> get) => p.Fields.Select(get).FirstOrDefault(v => v != null);

        /// <summary>Builds the instances for a set of rows: one per distinct key (first-appearance order), or one per row without a key.</summary>
        internal List<object> Build(IList<object[][]> rows, Func<object[][], EntityField, object> get)
        {
            var groups = _key == null ? rows.Select(r => (IList<object[][]>)[r])
                : rows.Select(r => (K: Conv.Key(First(_key, f => get(r, f))), R: r)).Where(x => x.K != null).GroupBy(x => x.K).Select(g => (IList<object[][]>)g.Select(x => x.R).ToList());
            var result = new List<object>();
            foreach (var g in groups)
            {
                var o = Activator.CreateInstance(_type);
                foreach (var p in _props)
                {
                    if (p.Nested != null) { SetList(o, p, p.Nested.Build(g, get)); continue; }
                    if (p.Element != null)
                    {
                        SetList(o, p, g.Select(r => First(p, f => get(r, f))).Where(v => v != null).Select(v => Conv.To(p.Element, v)).Distinct().ToList());
                        continue;
                    }
                    var value = Conv.To(p.P.PropertyType, First(p, f => get(g[0], f)));
                    if (value != null || !p.P.PropertyType.IsValueType || Nullable.GetUnderlyingType(p.P.PropertyType) != null) Set(o, p.P, value);
                }
                result.Add(o);
            }
            return result;
        }

        static void SetList(object o, Prop p, List<object> items)
        {
            var list = p.P.GetValue(o) as IList;
            if (list == null || list.IsReadOnly)
            {
                list = (IList)Activator.CreateInstance(p.P.PropertyType.IsInterface || p.P.PropertyType.IsAbstract ? typeof(List<>).MakeGenericType(p.Element) : p.P.PropertyType);
                Set(o, p.P, list);
            }
            else list.Clear();
            foreach (var i in items) list.Add(i);
        }

        /// <summary>Sets through any setter (also a private one declared on a base class), else the auto-property's backing field.</summary>
        static void Set(object o, PropertyInfo p, object value)
        {
            var setter = p.GetSetMethod(true) ?? p.DeclaringType.GetProperty(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.GetSetMethod(true);
            if (setter != null) setter.Invoke(o, [value]);
            else p.DeclaringType.GetField($"<{p.Name}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(o, value);
        }
    }

    /// <summary>Builds a model hierarchy from the rows of a query (see ProjectionPlan).</summary>
    public class EntityProjector<T> where T : new()
    {
        internal ProjectionPlan Plan { get; } = ProjectionPlan.For(typeof(T));
        public static EntityProjector<T> CreateFromModel() => new();
        public List<T> Merge(EntityHelper helper, Query query)
        {
            var rs = helper.Run(query);
            return Plan.Build(rs.Rows, rs.Get).Cast<T>().ToList();
        }
    }

    /// <summary>A flat mapping of properties to fields: one model per row.</summary>
    public class EntityProjectorMapping<T> where T : new()
    {
        readonly List<(PropertyInfo P, EntityField F)> _map = new();
        public EntityProjectorMapping() { }
        public static EntityProjectorMapping<T> CreateFromModel()
        {
            var m = new EntityProjectorMapping<T>();
            foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).GroupBy(p => p.Name).Select(g => g.First()))
                if (!Attribute.IsDefined(p, typeof(IgnoreEntityProjectorAttribute), true) && p.CanWrite
                    && p.EntityFieldReferences().OrderBy(a => a.Priority).Select(a => a.Field?.Field).FirstOrDefault(f => f != null) is EntityField f
                    && (p.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType)))
                    m._map.Add((p, f));
            return m;
        }
        public List<iMetaDataField> Fields() => _map.Select(x => (iMetaDataField)x.F).ToList();
        public EntityProjectorMapping<T> Add<TValue>(Expression<Func<T, TValue>> property, iMetaDataField field)
        {
            var body = property.Body is UnaryExpression u ? u.Operand : property.Body;
            _map.Add(((PropertyInfo)((MemberExpression)body).Member, (EntityField)field));
            return this;
        }
        internal T Map(Func<EntityField, object> get)
        {
            var o = new T();
            foreach (var (p, f) in _map)
                if (Conv.To(p.PropertyType, get(f)) is { } v) p.SetValue(o, v);
            return o;
        }
    }
}
