namespace QuaraNo.Cms.Nodes
{
    using System;

    /// <summary>
    /// Marked obsolete with error set to true, so any use of this type fails to compile; it remains
    /// only so the name still exists.
    /// </summary>
    [Obsolete("Use NodeModel", true)] // Kept for backwards compatibility with external usages.
    public class NodeViewModel : NodeModel { }
}
