using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node reference.
/// </summary>
public class NodeReferenceModel
{
    /// <summary>
    /// (Id)
    /// </summary>
    [NodeField(NodeFieldIndex.Id)]
    public uint? Id { get; set; }

    /// <summary>
    /// (Description)
    /// </summary>
    [NodeField(NodeFieldIndex.Description)]
    public string Description { get; set; }
}
