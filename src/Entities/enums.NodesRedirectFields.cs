/*
 * Lists field indexes for a node redirect url, linked to NodesRedirectFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodesRedirectFields))]
public enum NodesRedirectFieldIndex
{
    Id = 1,
    Url = 2,
    FkNode = 3,
    DateCreated = 4,
    DateModified = 5,
}
