using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node model base
/// </summary>
public abstract class NodeModelBase
{
    /// <summary>
    /// (Id)
    /// </summary>
    [NodeField(NodeFieldIndex.Id)]
    public virtual uint? Id { get; set; }
}
