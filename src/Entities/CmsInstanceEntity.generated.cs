using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(CmsInstanceFields))]
public enum CmsInstanceFieldIndex
{
    /// <summary>
    /// One row per running instance.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    Instance = 2, /* System.String Required */
    Hostname = 3, /* System.String Required */
    DateStartup = 4, /* System.DateTime Optional DateTime.Now */
    DateCreated = 5, /* System.DateTime Optional DateTime.Now */
    DateModified = 6, /* System.DateTime Optional DateTime.Now */
    /// <summary>
    /// The mutation that was current when the instance started.
    /// </summary>
    FkMutationStartup = 7, /* System.UInt32 Required */
}
