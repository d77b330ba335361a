/*
 * Flat model that pairs the columns of an activity with the columns of one of its stream rows.
 * Each property is tagged with a field index from either the activity side (ActivityField) or the
 * stream side (ActivityStreamField), which ties it to its column. The two Id columns appear as
 * FkActivity and FkActivityStream so the names stay distinct.
 */
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Activities
{
    public class ActivityWithStreamModel
    {
        /// <summary>
        /// Activity-side columns: the Id field index maps to FkActivity, followed by the label,
        /// object type and referenced property and table.
        /// </summary>
        [ActivityField(ActivityFieldIndex.Id)]
        public uint? FkActivity { get; set; }
        [ActivityField(ActivityFieldIndex.Label)]
        public string Label { get; set; }
        [ActivityField(ActivityFieldIndex.ObjectType)]
        public string ObjectType { get; set; }
        [ActivityField(ActivityFieldIndex.ReferencedProperty)]
        public string ReferencedProperty { get; set; }
        [ActivityField(ActivityFieldIndex.ReferencedTable)]
        public string ReferencedTable { get; set; }


        /// <summary>
        /// Stream-side columns: the stream Id maps to FkActivityStream, followed by dates,
        /// referenced key, object data, account, session and progress.
        /// </summary>
        [ActivityStreamField(ActivityStreamFieldIndex.Id)]
        public uint? FkActivityStream { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.DateCreated)]
        public DateTime? DateCreated { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.DateModified)]
        public DateTime? DateModified { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.FkReferencedProperty)]
        public uint? FkReferencedProperty { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.ObjectData)]
        public string ObjectData { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.FkAccount)]
        public uint? FkAccount { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.FkSession)]
        public uint? FkSession { get; set; }
        [ActivityStreamField(ActivityStreamFieldIndex.Progress)]
        public uint? Progress { get; set; }

    }
}
