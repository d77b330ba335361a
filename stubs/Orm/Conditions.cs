// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): conditions, update values and value conversion.
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    public interface ICondition { }
    public enum ConditionType { Eq, NotEq, Lt, LtEq, Gt, GtEq, Like, In, IsNull, IsNotNull }
    public enum FieldAggregation { Count }

    /// <summary>Row values seen by a condition: a single row, or a group for aggregates.</summary>
    internal interface IRowContext { object Get(EntityField f); IEnumerable<object> All(EntityField f); }

    /// <summary>A comparison (left op right) or, when Op is '&amp;'/'|', an AND/OR of Parts. Operands: EntityField (column), aggregate or constant.</summary>
    public class Condition : ICondition
    {
        internal readonly object L, R;
        internal readonly ConditionType Type;
        internal readonly char Op;
        internal readonly List<ICondition> Parts;
        public Condition(object left, ConditionType type, object right) { L = left; Type = type; R = right; }
        internal Condition(char op, params ICondition[] parts) { Op = op; Parts = parts.ToList(); }
        public static Condition operator &(Condition a, Condition b) => new('&', a, b);
        public static Condition operator |(Condition a, Condition b) => new('|', a, b);

        internal static bool Eval(ICondition c, IRowContext row) => c is not Condition k || k.Test(row);

        bool Test(IRowContext row)
        {
            if (Op == '&') return Parts.All(p => Eval(p, row));
            if (Op == '|') return Parts.Count == 0 || Parts.Any(p => Eval(p, row));
            object l = Value(L, row), r = Value(R, row);
            switch (Type)
            {
                case ConditionType.IsNull: return l == null;
                case ConditionType.IsNotNull: return l != null;
                case ConditionType.Like: return l != null && r != null && Like(Conv.Str(l), Conv.Str(r));
            }
            if (r is IEnumerable list && r is not string)
            {
                if (l == null) return false;
                bool found = list.Cast<object>().Any(x => x != null && Conv.Compare(l, x) == 0);
                return Type == ConditionType.NotEq ? !found : found;
            }
            if (l == null || r == null) return Type == ConditionType.Eq && l == r;
            int cmp = Conv.Compare(l, r);
            return Type switch
            {
                ConditionType.Eq or ConditionType.In => cmp == 0,
                ConditionType.NotEq => cmp != 0,
                ConditionType.Lt => cmp < 0,
                ConditionType.LtEq => cmp <= 0,
                ConditionType.Gt => cmp > 0,
                _ => cmp >= 0,
            };
        }

        static object Value(object operand, IRowContext row) => operand switch
        {
            EntityField f => row.Get(f),
            Aggregate a => row.All(a.Field).Count(v => v != null),
            _ => operand,
        };

        static bool Like(string value, string pattern) =>
            Regex.IsMatch(value, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The fields a condition reads (for schema checks).</summary>
        internal static IEnumerable<EntityField> FieldsOf(ICondition c) => c is not Condition k ? [] :
            k.Parts != null ? k.Parts.SelectMany(FieldsOf) : new[] { k.L, k.R }.Select(o => o is Aggregate a ? a.Field : o as EntityField).Where(f => f is not null);
    }

    /// <summary>An OR group; empty means true.</summary>
    public class ConditionCollection : Condition
    {
        public ConditionCollection() : base('|') { }
        public ConditionCollection AddWithOr(ICondition condition) { if (condition != null) Parts.Add(condition); return this; }
    }

    public class FieldValue { public object Value { get; set; } }
    public class FieldValueCollection
    {
        internal readonly Dictionary<EntityField, FieldValue> Values = new();
        public FieldValue this[iEntityField field]
        {
            get { var f = (EntityField)field.Field; if (!Values.TryGetValue(f, out var v)) Values[f] = v = new FieldValue(); return v; }
        }
    }

    /// <summary>An expression evaluated per row at update time: IFNULL(field, x) + y ...</summary>
    public class SqlExpression
    {
        readonly List<Func<Func<EntityField, object>, object, object>> _steps = new();
        public SqlExpression IfNull(iMetaDataField field, object whenNull) { _steps.Add((get, _) => get((EntityField)field) ?? whenNull); return this; }
        public SqlExpression Add(object operand) { _steps.Add((_, v) => v == null || operand == null ? null : (object)(Conv.Num(v) + Conv.Num(operand))); return this; }
        internal object Evaluate(Func<EntityField, object> row) { object v = null; foreach (var s in _steps) v = s(row, v); return v; }
    }
}

namespace QuaraNo.Orm.Entities
{
    /// <summary>Conversions between stored values, field types and property types; comparison with SQL-like rules.</summary>
    internal static class Conv
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static string Str(object v) => v switch { null => null, string s => s, DateTime d => d.ToString("o", Inv), IFormattable f => f.ToString(null, Inv), _ => v.ToString() };
        internal static double Num(object v) => v is string s ? double.Parse(s, Inv) : Convert.ToDouble(v, Inv);
        static bool IsNumeric(object v) => v is Enum || v is bool || (v is IConvertible c && c.GetTypeCode() is >= TypeCode.SByte and <= TypeCode.Decimal);

        /// <summary>Converts a value to the given type (nullable types allowed); null and empty strings for non-string types give null.</summary>
        internal static object To(Type type, object v)
        {
            if (v == null || type == typeof(object)) return v;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(v)) return v;
            if (v is string s && t != typeof(string))
            {
                s = s.Trim();
                if (s.Length == 0) return null;
                if (t.IsEnum) return Enum.Parse(t, s, true);
                if (t == typeof(Guid)) return Guid.Parse(s);
                if (t == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
                if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, Inv);
                if (t == typeof(DateTime)) return DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind);
                return Convert.ChangeType(s, t, Inv);
            }
            if (t == typeof(string)) return Str(v);
            if (t.IsEnum) return Enum.ToObject(t, v is Enum ? Convert.ToInt64(v, Inv) : v is bool b ? (b ? 1 : 0) : v);
            if (t == typeof(Guid)) return v is byte[] bytes ? new Guid(bytes) : Guid.Parse(Str(v));
            if (t == typeof(TimeSpan)) return TimeSpan.FromTicks(Convert.ToInt64(v, Inv));
            if (v is Enum) v = Convert.ToInt64(v, Inv);
            return Convert.ChangeType(v, t, Inv);
        }

        /// <summary>SQL-like comparison: numbers (and enums/bools) by value, strings case-insensitively, enums against strings by name.</summary>
        internal static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string || b is string)
            {
                if (a is string sa && b is not string && !(b is Enum)) { try { a = To(b.GetType(), sa); } catch { return string.Compare(sa, Str(b), StringComparison.OrdinalIgnoreCase); } }
                else if (b is string sb && a is not string && !(a is Enum)) { try { b = To(a.GetType(), sb); } catch { return string.Compare(Str(a), sb, StringComparison.OrdinalIgnoreCase); } }
                if (a is string || b is string) return string.Compare(Str(a), Str(b), StringComparison.OrdinalIgnoreCase);
            }
            if (IsNumeric(a) && IsNumeric(b)) return Num(a).CompareTo(Num(b));
            if (a.GetType() == b.GetType() && a is IComparable c) return c.CompareTo(b);
            return string.Compare(Str(a), Str(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A hashable key with the same equality as Compare (for joins, grouping, distinct).</summary>
        internal static object Key(object v) => v switch { null => null, string s => s.ToUpperInvariant(), Guid g => g.ToString().ToUpperInvariant(), _ when IsNumeric(v) => Num(v), _ => v };
    }
}
