/*
 * Lists field indexes for the mimetype entity linked to MimetypeFields, numbered 1 to 9 without
 * gaps.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(MimetypeFields))]
public enum MimetypeFieldIndex
{
    Id = 1,
    Mimetype = 2,
    Description = 3,
    DefaultExtension = 4,
    HasTables = 5,
    HasSchema = 6,
    DateCreated = 7,
    DateModified = 8,
    Icon = 9,
}
