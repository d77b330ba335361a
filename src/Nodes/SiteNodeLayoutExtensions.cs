using System.Linq;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Extended layout methods for the node
/// </summary>
public static class SiteNodeLayoutExtensions
{
    /// <summary>
    /// Get the layout path.
    /// This requires the request context, so it can't be stored directly in the node.
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static string GetLayoutPath(this SiteNode node, CmsRequestContext requestContext)
    {
        // The layout depends on the request's domain and DNS, which is why it takes the request
        // context and is not cached on the node.
        uint? fkLayout = node.GetLayout(requestContext.Domain, requestContext.DomainDns);
        if (fkLayout != null)
        {
            // A layout id that is not found in the view cache gives null, the same result as a
            // node with no layout.
            NodeViewEntity view = requestContext.NodeViewCache().FirstOrDefault(v => v.Id == fkLayout);
            return view?.ViewPath;
        }
        else
        {
            return null;
        }
    }
}
