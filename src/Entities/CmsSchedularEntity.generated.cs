using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(CmsSchedularFields))]
public enum CmsSchedularFieldIndex
{
    /// <summary>
    /// Schedule rows.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    /// <summary>
    /// FkDomain defaults to 1 and FkAccount to 0.
    /// </summary>
    FkDomain = 2, /* System.UInt32 Optional 1 */
    Term = 3, /* System.String Optional */
    Quantity = 4, /* System.UInt32 Optional 0 */
    /// <summary>
    /// When Catchup is true, missed runs are made up.
    /// </summary>
    Catchup = 5, /* System.Boolean Optional false */
    LastRunOn = 6, /* System.DateTime Optional DateTime.Now */
    Objecttype = 7, /* System.String Required */
    FkAccount = 8, /* System.UInt32 Optional 0 */
    DateCreated = 9, /* System.DateTime Optional DateTime.Now */
    DateModified = 10, /* System.DateTime Optional DateTime.Now */
    Inactive = 11, /* System.Boolean Required */
    /// <summary>
    /// Obsolete with error=true; use the limit rows instead.
    /// </summary>
    [Obsolete("Use limit instead", true)]
    DayToRun = 12, /* System.Int16? Required */
    PkId = 13, /* System.UInt32? Optional */
    Parameters = 14, /* System.String Optional */
    /// <summary>
    /// Prio defaults to 0.
    /// </summary>
    Prio = 15, /* System.UInt32 Optional 0 */
}
