/*
 * Lists field indexes, numbered 1 to 9, for the log entry entity linked to LogFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(LogFields))]
public enum LogFieldIndex
{
    Id = 1,
    DateCreated = 2,
    Message = 3,
    FkCat = 4,
    Ipv4 = 5,
    FkSession = 6,
    FkAccount = 7,
    Level = 8,
    FkRequest = 9,
}
