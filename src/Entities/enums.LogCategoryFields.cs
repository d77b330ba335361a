/*
 * Lists field indexes, from 1, for the log category entity linked to LogCategoryFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(LogCategoryFields))]
public enum LogCategoryFieldIndex
{
    Id = 1,
    Category = 2,
    DateCreated = 3,
    DateModified = 4,
}
