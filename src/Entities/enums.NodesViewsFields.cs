/*
 * Lists field indexes for a node view record linked to NodeViewFields. It includes a view path, an
 * editor path and a Guid.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeViewFields))]
public enum NodesViewsFieldIndex
{
    Id = 1,
    ViewType = 2,
    Description = 3,
    ViewPath = 4,
    DateCreated = 5,
    DateModified = 6,
    FkDomain = 7,
    Guid = 8,
    EditorPath = 9,
    ViewModelType = 10,
}
