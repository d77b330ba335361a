using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Extensions for dealing with node views.
/// </summary>
public static class NodeViewCacheExtensions
{
    /// <summary>
    /// Get layouts (master) of the entities, if any.
    /// </summary>
    /// <param name="entities"></param>
    /// <returns></returns>
    public static List<NodeViewEntity> LayoutOnly(this List<NodeViewEntity> entities)
    {
        // Filters by view type and returns a new list, so changing it leaves the cached input
        // untouched; an empty input gives an empty list.
        return entities.Where(v => v.ViewType == eNodeViewType.Layout).ToList();
    }

    /// <summary>
    /// Get views of the entities, if any.
    /// </summary>
    /// <param name="entities"></param>
    /// <returns></returns>
    public static List<NodeViewEntity> ViewsOnly(this List<NodeViewEntity> entities)
    {
        return entities.Where(v => v.ViewType == eNodeViewType.View).ToList();
    }

    /// <summary>
    /// Get actions of the entities, if any.
    /// </summary>
    /// <param name="entities"></param>
    /// <returns></returns>
    public static List<NodeViewEntity> ActionsOnly(this List<NodeViewEntity> entities)
    {
        // Same filter for actions; a null list throws here because no null check is made.
        return entities.Where(v => v.ViewType == eNodeViewType.Action).ToList();
    }
}
