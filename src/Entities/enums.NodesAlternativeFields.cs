/*
 * Lists field indexes for a node's per-culture alternative texts, linked to
 * NodesAlternativeFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodesAlternativeFields))]
public enum NodesAlternativeFieldIndex
{
    Id = 1,
    FkNode = 2,
    FkCulture = 3,
    Title = 4,
    TitleMenu = 5,
    Description = 6,
    Article = 7,
}
