/*
 * Lists field indexes for a parent and child node relation, linked to NodesRelatesFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodesRelatesFields))]
public enum NodesRelatesFieldIndex
{
    Id = 1,
    FkNodeParent = 2,
    FkNodeChild = 3,
    DateModified = 4,
}
