using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(CmsSchedularLimitFields))]
public enum CmsSchedularLimitFieldIndex
{
    /// <summary>
    /// Limits when a schedule may run.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkCmsSchedular = 2, /* System.UInt32 Required */
    /// <summary>
    /// Day is stored as a byte.
    /// </summary>
    Day = 3, /* System.Byte Required */
    /// <summary>
    /// A null start or end leaves the window open on that side.
    /// </summary>
    TimeStart = 4, /* System.TimeSpan Optional null */
    TimeEnd = 5, /* System.TimeSpan Optional null */
}
