using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Activities
{
    /// <summary>
    /// iActivity is used with long running process
    /// which often writes from other tasks with an endresult
    /// of an integer, error with description in case of an error
    /// </summary>
    public interface iActivity
    {
        /// <summary>
        /// Null until the activity has been saved.
        /// </summary>
        uint? Id { get; }

        DateTime? DateCreated { get; }

        /// <summary>
        /// A non-empty Error ends the job, whatever Progress holds.
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// Progress of the process
        /// In percentages 0 - 100
        /// IF 0 is assumed as active job unless there is an error
        /// </summary>
        int Progress { get; set; }

        /// <summary>
        /// Account that started the activity
        /// Does'nt have to be the same one account using this class
        /// </summary>
        iAccountModel? Account { get; set; }

        /// <summary>
        /// Key of the object the activity refers to; it is matched by
        /// ICmsActivitiesService.FetchByRefProp.
        /// </summary>
        uint? FkRefProp { get; set; }

        /// <summary>
        /// Define entity for partial implementations
        /// </summary>
        /// <param name="entity"></param>
        void SetEntity(ActivityStreamEntity entity);

        /// <summary>
        /// Save replaces (non)existing entity
        /// </summary>
        /// <param name="requestContext"></param>
        /// <returns></returns>
        public bool Save(CmsRequestContext requestContext);

        /// <summary>
        /// Same as Save(requestContext), but uses the caller's storage helper.
        /// </summary>
        public bool Save(EntityHelper entityHelper, CmsRequestContext requestContext);
    }
}
