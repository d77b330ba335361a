/*
 * Lists field indexes for a tag, with PkId last at 5.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(TagFields))]
public enum TagFieldIndex
{
    Id = 1,
    Tag = 2,
    DateCreated = 3,
    DateModified = 4,
    PkId = 5,
}
