using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(ActivityStreamFields))]
public enum ActivityStreamFieldIndex
{
    /// <summary>
    /// Each row is one state of an activity and points to its activity row through FkActivities.
    /// </summary>
    Id = 1, /* System.UInt32 Optional */
    FkActivities = 2, /* System.UInt32 Required */
    DateCreated = 3, /* System.DateTime Optional DateTime.Now */
    DateModified = 4, /* System.DateTime Optional DateTime.Now */
    FkReferencedProperty = 5, /* System.UInt32? Optional */
    ObjectData = 6, /* System.String Optional */
    FkAccount = 7, /* System.UInt32? Optional */
    FkSession = 8, /* System.UInt32? Optional */
    /// <summary>
    /// Percentages from 0 to 100. The default 0 means the job is active unless an Error is set.
    /// </summary>
    Progress = 9, /* System.Int32 Optional 0 */
}
