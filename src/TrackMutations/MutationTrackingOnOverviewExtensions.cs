/*
 * Adds a tracking join and a date cut-off to overview queries, joining the tracking rows of one
 * source to the query's key. The generic overload takes the source id from the registered
 * DefaultMutationHandler<T> and joins left on the table's primary key. The other overload joins
 * inner on the given field. When pager.Hash has a value, only rows with no tracking match or a
 * mutation dated at most Hash are kept. For example, with Hash at 10:00, a row mutated at 10:05
 * drops out. With no Hash, null is passed in place of the predicate.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations
{
    public static class MutationTrackingOnOverviewExtensions
    {
        public static Query AddMutationLimit<T>(this Query query, CmsRequestContext requestContext, iPagerModel pager) where T : class, new()
        {
            var saveMutationHandler = requestContext.GetService<DefaultMutationHandler<T>>();
            uint sourceId = saveMutationHandler.FkSource;
            query.AddJoin(new Join(JoinType.Left, TrackMutationsFields.FkMutation.Field, query.Table.PrimaryKey, TrackMutationsFields.FkSource == sourceId))
                .AddCondition(
                          pager.Hash.HasValue ?
                              TrackMutationsFields.Id == null |
                              TrackMutationsFields.DateModified <= pager.Hash
                          : null
                );
            return query;
        }
        public static Query AddMutationLimit(this Query query, EntityField sourceField, uint fkSource, iPagerModel pager)
        {
            query.AddJoin(new Join(JoinType.Inner, TrackMutationsFields.FkMutation, sourceField, TrackMutationsFields.FkSource == fkSource))
               .AddCondition(
                         pager.Hash.HasValue ?
                             TrackMutationsFields.DateModified == null |
                             TrackMutationsFields.DateModified <= pager.Hash
                         : null
               );
            return query;
        }
    }
}
