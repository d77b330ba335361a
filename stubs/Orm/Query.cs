// Stands in for the missing QuaraNo.Orm library (working replacement, LiteDB-backed): queries and the in-memory query engine.
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
    /// <summary>The complete state of a query; Query.Create copies it.</summary>
    public sealed class QueryParameters
    {
        internal iMetaDataTable Table;
        internal List<Join> Joins = new();
        internal List<ICondition> Conditions = new(), Having = new();
        internal List<OrderByCollection> OrderBy = new();
        internal List<EntityField> Group = new();
        internal List<iMetaDataField> Fields = new();
        internal QueryLimit Limit = new();
        internal bool Distinct;
        internal QueryParameters Copy() => new()
        {
            Table = Table, Joins = new(Joins), Conditions = new(Conditions), Having = new(Having), OrderBy = new(OrderBy), Group = new(Group),
            Fields = new(Fields), Limit = new() { StartRow = Limit.StartRow, MaxRows = Limit.MaxRows }, Distinct = Distinct,
        };
    }
    public sealed class QueryLimit { public int StartRow { get; set; } public int MaxRows { get; set; } }

    public class Query
    {
        readonly QueryParameters _p;
        public Query() { _p = new QueryParameters(); }
        Query(QueryParameters p) { _p = p; }
        public static Query Create(QueryParameters parameters) => new(parameters.Copy());
        public QueryParameters Parameters => _p;
        public iMetaDataTable Table { get => _p.Table; set => _p.Table = value; }
        public List<ICondition> Conditions => _p.Conditions;
        public List<OrderByCollection> OrderBy => _p.OrderBy;
        public List<iMetaDataField> Fields => _p.Fields;
        public QueryLimit Limit => _p.Limit;

        public Query SetTable(iMetaDataTable table) { _p.Table = table; return this; }
        public Query AddCondition(ICondition condition) { if (condition != null) _p.Conditions.Add(condition); return this; }
        public Query AddJoin(Join join) { _p.Joins.Add(join); return this; }
        public Query AddJoin(EntityRelation relation) => AddJoin(relation, JoinType.Inner, null);
        public Query AddJoin(EntityRelation relation, JoinType type) => AddJoin(relation, type, null);
        public Query AddJoin(EntityRelation relation, JoinType type, ICondition extraOn) => AddJoin(new Join(type, relation.ForeignKey, relation.LocalKey, extraOn));
        public Query AddJoin(iMetaDataTable table, JoinType type, ICondition on) => AddJoin(new Join { Type = type, Table = (MetaTable)table, On = on });
        public Query AddJoin(Query subQuery, iMetaDataField subField, iMetaDataField outerField, JoinType type) =>
            AddJoin(new Join { Type = type, Sub = subQuery._p, SubField = (EntityField)subField, OuterField = (EntityField)outerField });
        public Query AddOrder(iEntityField field) => AddOrder(field, OrderByDirection.Ascending);
        public Query AddOrder(iEntityField field, OrderByDirection direction) { _p.OrderBy.Add(new OrderByCollection(field, direction)); return this; }
        public Query AddGroup(iEntityField field) { _p.Group.Add((EntityField)field.Field); return this; }
        public Query AddGroup(iMetaDataTable table) { _p.Group.AddRange(((MetaTable)table).Cols); return this; }
        public Query AddHaving(ICondition condition) { if (condition != null) _p.Having.Add(condition); return this; }
        public Query AddLimit(int maxRows) { _p.Limit.MaxRows = maxRows; return this; }
        public Query AddField(iMetaDataField field) { _p.Fields.Add(field); return this; }
        public Query AddField(IEnumerable<iMetaDataField> fields) { _p.Fields.AddRange(fields); return this; }
        /// <summary>SELECT DISTINCT the projector's fields (rows are not collapsed per root key).</summary>
        public Query AddGroupingAndFields<T>(EntityProjector<T> projector) where T : new() { AddField(projector.Plan.AllFields()); _p.Distinct = true; return this; }
    }

    public enum OrderByDirection { Ascending = 0, Descending = 1, Desc = Descending }
    public class OrderByCollection
    {
        internal readonly EntityField Field;
        internal readonly OrderByDirection Direction;
        public OrderByCollection(iEntityField field) : this(field, OrderByDirection.Ascending) { }
        public OrderByCollection(iEntityField field, OrderByDirection direction) { Field = (EntityField)field.Field; Direction = direction; }
    }
    public enum JoinType { Inner = 0, Left = 1, InnerJoin = Inner, LeftJoin = Left, LeftOuterJoin = Left }

    /// <summary>A join: a table with an ON condition, or a subquery matched on SubField = OuterField (keeping its order and paging).</summary>
    public class Join
    {
        internal JoinType Type;
        internal MetaTable Table;
        internal ICondition On;
        internal EntityField A, B;
        internal QueryParameters Sub;
        internal EntityField SubField, OuterField;
        internal Join() { }
        public Join(JoinType type, iEntityField joinedField, iEntityField otherField) : this(type, joinedField, otherField, null) { }
        public Join(JoinType type, iEntityField joinedField, iEntityField otherField, ICondition extraOn)
        {
            Type = type; A = (EntityField)joinedField.Field; B = (EntityField)otherField.Field;
            On = extraOn == null ? new Condition(A, ConditionType.Eq, B) : new Condition('&', new Condition(A, ConditionType.Eq, B), extraOn);
        }
    }

    public enum QueryCommandTimeout { Long, ExtraLong, Enormous, Infinite }
    public delegate void FetchDelegate(int recnr, Dictionary<iMetaDataField, object> values);

    public class ProviderResult
    {
        public bool OK { get; set; }
        public string Error { get; set; }
        public string Sql { get; set; }
        public static implicit operator bool(ProviderResult r) => r != null && r.OK;
    }

    /// <summary>Result rows of a query: one value array per table source (null for an unmatched LEFT join).</summary>
    internal sealed class RowSet
    {
        internal readonly List<MetaTable> Tables = new();
        internal List<object[][]> Rows;
        internal int Slot(MetaTable t) => Tables.IndexOf(t);
        internal object Get(object[][] row, EntityField f) { int i = Tables.IndexOf(f.Table); return i < 0 || i >= row.Length || row[i] == null ? null : row[i][f.Index]; }
        internal IRowContext Context(object[][] row) => new Ctx(this, [row]);
        internal IRowContext Context(IList<object[][]> group) => new Ctx(this, group);
        sealed record Ctx(RowSet S, IList<object[][]> G) : IRowContext
        {
            public object Get(EntityField f) => S.Get(G[0], f);
            public IEnumerable<object> All(EntityField f) => G.Select(r => S.Get(r, f));
        }
        internal Dictionary<iMetaDataField, object> Values(object[][] row)
        {
            var d = new Dictionary<iMetaDataField, object>();
            for (int i = 0; i < Tables.Count; i++) foreach (var c in Tables[i].Cols) d[c] = row[i]?[c.Index];
            return d;
        }
    }

    /// <summary>Evaluates a query over table snapshots in SQL order: FROM/JOIN, WHERE, GROUP BY/HAVING (or DISTINCT), ORDER BY, LIMIT.</summary>
    internal static class QueryEngine
    {
        internal static RowSet Run(QueryParameters p, Store store)
        {
            var rs = new RowSet();
            var main = (MetaTable)p.Table ?? throw new InvalidOperationException("Query has no table");
            rs.Tables.Add(main);
            IEnumerable<object[][]> rows = store.Rows(main).Select(r => new[] { r });
            foreach (var j in p.Joins)
            {
                var cur = rows.ToList();
                if (j.Sub != null)
                {
                    var sub = Run(j.Sub, store);
                    var byKey = cur.ToLookup(r => Conv.Key(rs.Get(r, j.OuterField)));
                    var joined = sub.Rows.Select(r => Conv.Key(sub.Get(r, j.SubField))).Where(k => k != null).SelectMany(k => byKey[k]).ToList();
                    if (j.Type == JoinType.Left) joined.AddRange(cur.Except(joined));
                    rows = joined;
                    continue;
                }
                var t = j.Table ?? (rs.Tables.Contains(j.A.Table) ? j.B.Table : j.A.Table);
                rs.Tables.Add(t);
                int n = rs.Tables.Count;
                var tRows = store.Rows(t);
                // Use a hash lookup on a column equality between the joined table and the others when the ON has one.
                var (inner, outer) = EquiKey(j.On, t, rs.Tables);
                var lookup = inner is null ? null : tRows.ToLookup(r => Conv.Key(r[inner.Index]));
                rows = cur.SelectMany(r =>
                {
                    var candidates = lookup == null ? tRows : (IEnumerable<object[]>)lookup[Conv.Key(rs.Get(r, outer))];
                    var m = candidates.Select(x => Extend(r, n, x)).Where(x => Condition.Eval(j.On, rs.Context(x))).ToList();
                    return m.Count == 0 && j.Type == JoinType.Left ? [Extend(r, n, null)] : m;
                });
            }
            var list = rows.Where(r => p.Conditions.All(c => Condition.Eval(c, rs.Context(r)))).ToList();
            if (p.Group.Count > 0)
                list = list.GroupBy(r => KeyOf(rs, r, p.Group)).Select(g => g.ToList())
                    .Where(g => p.Having.All(h => Condition.Eval(h, rs.Context(g)))).Select(g => g[0]).ToList();
            else if (p.Distinct && p.Fields.Count > 0)
            {
                var fields = p.Fields.Cast<EntityField>().ToList();
                list = list.GroupBy(r => KeyOf(rs, r, fields)).Select(g => g.First()).ToList();
            }
            if (p.OrderBy.Count > 0)
            {
                IOrderedEnumerable<object[][]> o = null;
                foreach (var ob in p.OrderBy)
                {
                    Func<object[][], object> k = r => rs.Get(r, ob.Field);
                    var cmp = Comparer<object>.Create(Conv.Compare);
                    o = o == null ? (ob.Direction == OrderByDirection.Descending ? list.OrderByDescending(k, cmp) : list.OrderBy(k, cmp))
                        : (ob.Direction == OrderByDirection.Descending ? o.ThenByDescending(k, cmp) : o.ThenBy(k, cmp));
                }
                list = o.ToList();
            }
            if (p.Limit.StartRow > 0 || p.Limit.MaxRows > 0)
                list = list.Skip(Math.Max(0, p.Limit.StartRow)).Take(p.Limit.MaxRows > 0 ? p.Limit.MaxRows : int.MaxValue).ToList();
            rs.Rows = list;
            return rs;
        }

        static object[][] Extend(object[][] r, int n, object[] x) { var e = new object[n][]; Array.Copy(r, e, r.Length); e[n - 1] = x; return e; }

        static string KeyOf(RowSet rs, object[][] r, List<EntityField> fields) => string.Join("\u0001", fields.Select(f => Conv.Key(rs.Get(r, f))?.ToString() ?? "\u0002"));

        static (EntityField, EntityField) EquiKey(ICondition on, MetaTable t, List<MetaTable> known)
        {
            if (on is not Condition c) return (null, null);
            if (c.Op == '&') return c.Parts.Select(x => EquiKey(x, t, known)).FirstOrDefault(x => x.Item1 is not null);
            if (c.Op != '\0' || c.Type != ConditionType.Eq || c.L is not EntityField a || c.R is not EntityField b) return (null, null);
            if (a.Table == t && b.Table != t && known.Contains(b.Table)) return (a, b);
            if (b.Table == t && a.Table != t && known.Contains(a.Table)) return (b, a);
            return (null, null);
        }
    }
}
