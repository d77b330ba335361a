/*
 * Lists field indexes for a node profile linked to NodeProfileFields. Its Fk members point at the
 * node, domain, DNS, layout, view, access and culture.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeProfileFields))]
public enum NodesProfileFieldIndex
{
    Id = 1,
    FkNode = 2,
    Description = 3,
    FkDomain = 4,
    FkDomainDns = 5,
    FkLayout = 6,
    FkView = 7,
    FkAuthAccess = 8,
    DateCreated = 9,
    DateModified = 10,
    FkCulture = 11,
    HttpsRequired = 12,
    AccountRequired = 13,
    ForceSession = 14,
}
