/*
 * Lists field indexes for labelled values stored per domain, linked to StorageFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(StorageFields))]
public enum StorageFieldIndex
{
    Id = 1,
    FkDomain = 2,
    Label = 3,
    Value = 4,
    DateCreated = 5,
    DateModified = 6,
}
