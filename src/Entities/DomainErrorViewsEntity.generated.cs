using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(DomainErrorViewsFields))]
public enum DomainErrorViewsFieldIndex
{
    /// <summary>
    /// One row per domain and status code.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkDomain = 2, /* System.UInt32 Required */
    StatusCode = 3, /* System.UInt16 Required */
    /// <summary>
    /// A layout and view may each be null.
    /// </summary>
    FkNodeLayout = 4, /* System.UInt32? Optional */
    FkNodeView = 5, /* System.UInt32? Optional */
    DateModified = 6, /* System.DateTime Optional DateTime.Now */
}
