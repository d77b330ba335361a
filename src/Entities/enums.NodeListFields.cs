/*
 * Lists field indexes for a node's list settings, including its RSS settings, linked to
 * NodeListFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeListFields))]
public enum NodesListsFieldIndex
{
    Id = 1,
    FkNode = 2,
    DateCreated = 3,
    DateModified = 4,
    RssAllowSyndicate = 5,
    RssMaxDays = 6,
    RssMaxRecords = 7,
}
