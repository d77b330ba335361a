/*
 * Lists field indexes for a tracked mutation, with its source and account, linked to
 * TrackMutationsFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(TrackMutationsFields))]
public enum TrackMutationsFieldIndex
{
    Id = 1,
    FkSource = 2,
    FkMutation = 3,
    Mutation = 4,
    DateModified = 5,
    FkAccount = 6,
}
