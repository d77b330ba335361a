/*
 * Lists field indexes for a portal node entry, linked to PortalNodeFields, numbered 1 to 8.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(PortalNodeFields))]
public enum PortalNodeFieldIndex
{
    Id = 1,
    FkNode = 2,
    FkAuthorization = 3,
    Name = 4,
    Prio = 5,
    ContentType = 6,
    DateCreated = 7,
    DateModified = 8,
}
