/*
 * Abstract base that holds the state of an activity record: its bound stream entity, progress,
 * creation date, label, referenced key and account. Every public member except Error is marked to
 * be skipped by data-contract serialization.
 */
using System.Runtime.Serialization;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Activities
{
    public abstract class ActivityBase
    {
        [IgnoreDataMember]
        public virtual uint? Id => StreamEntity?.Id;
        [IgnoreDataMember]
        public virtual int Progress { get; set; }
        [IgnoreDataMember]
        public virtual DateTime? DateCreated { get; set; }
        [IgnoreDataMember]
        public virtual string Label { get; set; }
        [IgnoreDataMember]
        public virtual ActivityStreamEntity? StreamEntity { get; set; }
        [IgnoreDataMember]
        public virtual uint? FkRefProp { get; set; }
        [IgnoreDataMember]
        public virtual iAccountModel? Account { get; set; }
        public virtual string? Error { get; set; }
        /// <summary>
        /// Re-read from the static ActivityServiceHelper.Instance on every access, so that holder
        /// must be assigned before any activity is constructed.
        /// </summary>
        protected virtual ICmsActivitiesService ActivityService =>
            ActivityServiceHelper.Instance;
    }
}
