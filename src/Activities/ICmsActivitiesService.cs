/*
 * Declares the service contract for long-running activities. It resolves or creates the stored
 * activity record for each activity type T. It loads instances of T by id, by account, by
 * referenced property or as the latest entry, rebuilds T from raw field values or a stream row,
 * and saves T back. Most operations come in pairs: one takes an explicit EntityHelper and one does
 * not.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Activities
{
    public interface ICmsActivitiesService
    {
        void CleanupActivities(CmsRequestContext requestContext);

        /// <summary>
        /// The new() constraint on these methods lets implementations construct T themselves, so
        /// every activity type needs a public parameterless constructor.
        /// </summary>
        string GetActivityLabel<T>() where T : iActivity, new();

        ActivityEntity GetOrCreateActivity<T>() where T : iActivity, new();

        ActivityEntity GetOrCreateActivity<T>(EntityHelper entityHelper) where T : iActivity, new();

        ActivityEntity GetOrCreateActivity<T>(EntityHelper entityHelper, string activityLabel) where T : iActivity, new();

        T Fetch<T>(Common.iAccountModel account, uint? id) where T : iActivity, new();

        T Fetch<T>(EntityHelper entityHelper, Common.iAccountModel account, uint? id) where T : iActivity, new();

        T FetchById<T>(uint? id) where T : iActivity, new();

        T FetchById<T>(EntityHelper entityHelper, uint? id) where T : iActivity, new();

        T FetchLatest<T>() where T : iActivity, new();

        T FetchLatest<T>(EntityHelper entityHelper) where T : iActivity, new();

        T FetchByRefProp<T>(uint fkRefProp) where T : iActivity, new();

        T FetchByRefProp<T>(EntityHelper entityHelper, uint fkRefProp) where T : iActivity, new();

        /// <summary>
        /// Builds T from data the caller already holds, instead of querying by id or reference.
        /// </summary>
        T GetActivityFromData<T>(EntityHelper entityHelper, Dictionary<iMetaDataField, object> values) where T : iActivity, new();

        T GetActivityFromData<T>(EntityHelper entityHelper, ActivityStreamEntity streamEntity) where T : iActivity, new();

        /// <summary>
        /// Returns a bool for the outcome. The overloads differ only in whether an EntityHelper and
        /// an explicit account are passed.
        /// </summary>
        bool Save<T>(CmsRequestContext requestHelper, T activity) where T : iActivity, new();

        bool Save<T>(CmsRequestContext requestHelper, Common.iAccountModel account, T activity) where T : iActivity, new();

        bool Save<T>(EntityHelper entityHelper, CmsRequestContext requestContext, T activity) where T : iActivity, new();

        bool Save<T>(EntityHelper entityHelper, CmsRequestContext requestContext, Common.iAccountModel account, T activity) where T : iActivity, new();
    }
}
