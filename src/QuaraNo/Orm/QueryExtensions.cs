/*
 * Chainable Query helpers that add a join from a relation's local key to its foreign key with a
 * chosen type and condition, or that clear all conditions.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm;

public static class QueryExtensions
{
    public static Query AddJoinReverse(this Query query, EntityRelation relation, JoinType overrideJointype, ICondition condition)
    {
        var j = new Join(overrideJointype, relation.LocalKey.Field, relation.ForeignKey.Field, condition);
        query.AddJoin(j);
        return query;
    }

    public static Query ClearConditions(this Query query)
    {
        query.Conditions.Clear();
        return query;
    }
}
