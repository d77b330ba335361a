/*
 * Lists field indexes linking a node to a tag; the attribute names NodeTagFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeTagFields))]
public enum NodesTagsFieldIndex
{
    Id = 1,
    FkNode = 2,
    FkTag = 3,
    DateCreated = 4,
    DateModified = 5,
}
