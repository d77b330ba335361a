using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node extensions.
/// </summary>
public static class SiteNodeExtensions
{
    /// <summary>
    /// Get ViewNoedModel. If there is no node or the node is not published a PageNotFoundException will be thrown.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static ViewNodeModel GetViewNodeModel(this SiteNode node, CmsRequestContext requestContext)
    {
        // Unpublished nodes are treated exactly like missing ones, so drafts can never be rendered
        // through this model.
        if (node == null || node.State != eNodeState.Publish)
        {
            throw new PageNotFoundException();
        }

        return new ViewNodeModel(requestContext)
        {
            Node = node
        };
    }

    /// <summary>
    /// Get all related nodes to this node.
    /// </summary>
    /// <param name="requestContext"></param>
    /// <param name="node"></param>
    /// <returns></returns>
    public static List<SiteNode> Related(this CmsRequestContext requestContext, SiteNode node)
    {
        using EntityHelper entityHelper = EntityHelper.Create();
        return requestContext.Related(node, entityHelper);
    }

    /// <summary>
    /// Get all related nodes to this node.
    /// </summary>
    /// <param name="requestContext"></param>
    /// <param name="node"></param>
    /// <param name="entityHelper"></param>
    /// <returns></returns>
    public static List<SiteNode> Related(this CmsRequestContext requestContext, SiteNode node, EntityHelper entityHelper)
    {
        HashSet<SiteNode> nodes = new();
        NodeContainer container = requestContext.SiteStructure();
        // Reads only the child node ids from the relation table for this parent, then resolves
        // each id against the cached site structure instead of loading full rows.
        foreach (uint id in entityHelper.FetchListSingleField<uint>(NodeFields.Id, new QuaraNo.Orm.Query().SetTable(NodesRelatesFields.Table).AddJoin(NodesRelatesFields.Relations.ChildNodes).AddCondition(NodesRelatesFields.FkNodeParent == node.Id)))
        {
            // Ids with no node in the current structure are skipped, and the hash set drops any
            // duplicate node returned twice by the join.
            nodes.AddNotNull(container.NodeById(id));
        }

        // The order of the result follows the set's order, not any priority stored on the nodes.
        return nodes.ToList();
    }
}
