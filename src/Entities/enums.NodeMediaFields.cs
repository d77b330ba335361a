/*
 * Lists field indexes for media attached to a node, linked to NodeMediaFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeMediaFields))]
public enum NodeMediaFieldIndex
{
    Id = 1,
    FkCmsNode = 2,
    FkCmsMediaLibrary = 3,
    Title = 4,
    Description = 5,
    Url = 6,
    Gravity = 7,
}
