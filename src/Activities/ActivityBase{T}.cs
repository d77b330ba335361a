/*
 * Generic activity base in which T is meant to be the concrete activity type itself, because
 * `this` is cast to T before being handed to the service. The constructor asks the service for T's
 * label and validates it. SetEntity binds a loaded stream row once. The Save overloads forward the
 * activity to the service, and one of them opens and commits its own transaction. The static fetch
 * helpers go straight to ActivityServiceHelper.Instance.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Activities
{
    public class ActivityBase<T> : ActivityBase, iActivity
        where T : iActivity, new()
    {
        public ActivityBase()
        {
            // This runs during construction, so the service behind ActivityService must already be
            // available when any activity is created.
            Label = ActivityService.GetActivityLabel<T>();

            if (string.IsNullOrEmpty(Label))
                throw new MissingActivityLabelException();
            // A label longer than the Label column's MaxLength is rejected outright instead of
            // being truncated.
            if (Label.Length > ActivityFields.Label.MaxLength)
                throw new ActivityLabelLengthException();

            Progress = 0;

            this.Account = null;
        }


        public virtual void SetEntity(ActivityStreamEntity entity)
        {
            // A stream entity can be bound only once. A second call throws, which keeps one
            // activity instance tied to one stream row.
            if (StreamEntity != null)
                throw new ActivityStreamAlreadySetException();
            StreamEntity = entity;
            // A null progress on the row falls back to 0, the same default the constructor sets.
            Progress = entity.Progress.HasValue ? entity.Progress.Value : 0;
            this.DateCreated = entity.DateCreated;
            this.FkRefProp = entity.FkRefProp;
        }

        public virtual bool Save(CmsRequestContext requestHelper)
        {
            // Uses its own helper and transaction and calls Commit only when the save returns
            // true. On false or on an exception, the transaction is disposed without Commit.
            using (var helper = EntityHelper.Create())
            using (helper.Transaction())
            {
                bool saved = Save(helper, requestHelper);
                if (saved)
                    helper.Commit();

                return saved;
            }
        }
        public virtual bool Save(CmsRequestContext requestContext, QuaraNo.Cms.Common.iAccountModel account)
        {
            // The (T)(object)this cast compiles for any T but throws InvalidCastException at run
            // time when the instance is not a T. For example, class A : ActivityBase<B> fails
            // here.
            return ActivityService.Save<T>(requestContext, account, (T)(object)this);
        }
        public virtual bool Save(EntityHelper entityHelper, CmsRequestContext requestContext)
        {
            // Runs on the caller's helper and never commits, so the caller owns any transaction.
            return ActivityService.Save<T>(entityHelper, requestContext, (T)(object)this);
        }
        public virtual bool Save(EntityHelper entityHelper, CmsRequestContext requestContext, Cms.Common.iAccountModel account)
        {
            return ActivityService.Save<T>(entityHelper, requestContext, account, (T)(object)this);
        }
        /// <summary>
        /// The static fetches use ActivityServiceHelper.Instance directly rather than the virtual
        /// ActivityService property, so an override of that property does not reach them.
        /// </summary>
        public static T Fetch(Common.iAccountModel account, uint id)
        {
            return ActivityServiceHelper.Instance.Fetch<T>(account, id);
        }
        public static T Fetch(EntityHelper entityHelper, Cms.Common.iAccountModel account, uint id)
        {
            return ActivityServiceHelper.Instance.Fetch<T>(entityHelper, account, id);
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any call to this member fails to compile.
        /// </summary>
        [Obsolete("Use iCmsActivitiesServices instead", true)]
        protected static T FetchById(uint id)
        {
            return ActivityServiceHelper.Instance.FetchById<T>(id);
        }
        [Obsolete("Use iCmsActivitiesServices instead", true)]
        protected static T FetchById(EntityHelper entityHelper, uint id)
        {
            return ActivityServiceHelper.Instance.FetchById<T>(entityHelper, id);
        }
        [Obsolete("Use iCmsActivitiesServices instead", true)]
        public static T FetchLatest()
        {
            return ActivityServiceHelper.Instance.FetchLatest<T>();
        }
        [Obsolete("Use iCmsActivitiesServices instead", true)]
        public static T FetchLatest(EntityHelper entityHelper)
        {
            return ActivityServiceHelper.Instance.FetchLatest<T>(entityHelper);
        }
        [Obsolete]
        public static ActivityEntity GetOrCreateActivityByLabel(EntityHelper entityHelper)
        {
            return ActivityServiceHelper.Instance.GetOrCreateActivity<T>(entityHelper);
        }
        [Obsolete]
        protected static ActivityEntity GetOrCreateActivityByLabel(EntityHelper entityHelper, string activityLabel)
        {
            return ActivityServiceHelper.Instance.GetOrCreateActivity<T>(entityHelper, activityLabel);
        }
        [Obsolete("Use ICmsActivitiesService instead")]
        public static string GetLabel()
        {
            return ActivityServiceHelper.Instance.GetActivityLabel<T>();
        }
    }
}
