/*
 * Lists field indexes for a mutation source, linked to TrackMutationSourceFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(TrackMutationSourceFields))]
public enum TrackMutationSourceFieldIndex
{
    Id = 1,
    Source = 2,
    DateCreated = 3,
    DateModified = 4,
}
