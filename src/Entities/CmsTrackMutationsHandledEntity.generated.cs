using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(CmsTrackMutationsHandledFields))]
public enum CmsTrackMutationsHandledFieldIndex
{
    /// <summary>
    /// Records per instance whether a mutation was handled.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkMutation = 2, /* System.UInt32 Required */
    FkInstance = 3, /* System.UInt32 Required */
    /// <summary>
    /// The state starts as Initializing.
    /// </summary>
    State = 4, /* CM.Common.Enums.MutationHandledState Required ERPMutationHandledState.Initializing */
}
