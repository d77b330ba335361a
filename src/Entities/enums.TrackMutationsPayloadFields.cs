/*
 * Lists field indexes for a tracked mutation's payload, linked to TrackMutationsPayloadFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(TrackMutationsPayloadFields))]
public enum TrackMutationsPayloadFieldIndex
{
    Id = 1,
    FkTrackMutations = 2,
    Payload = 3,
}
