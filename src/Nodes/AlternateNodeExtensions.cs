/*
 * Extension methods that swap a site node for the node a visitor should reach. An
 * alternate-language page is replaced by its parent. A reference node is replaced by the node it
 * points to, found through the container's id lookup. A node is swapped for its alternate in a
 * preferred culture when one exists. ResolveReferencedNodes passes each target it looks up through
 * GetParentNodeForAlternate, so a reference to an alternate page resolves to the main page.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Routing;

namespace QuaraNo.Cms.Nodes
{
    /// <summary>
    /// Alternate node extension
    /// </summary>
    public static class AlternateNodeExtensions
    {
        /// <summary>
        /// Returns null for null input, and returns the node itself unless its content type is
        /// CmsPageAlternate. A missing content type is compared as the enum's default value.
        /// </summary>
        public static SiteNode GetParentNodeForAlternate(this SiteNode node)
        {
            if (node == null || node.ContentType.GetValueOrDefault() != eNodeContentType.CmsPageAlternate)
                return node;

            return node.Parent;
        }

        /// <summary>
        /// Resolve reference nodes
        /// </summary>
        /// <param name="childNodes"></param>
        /// <param name="structureHelper"></param>
        /// <returns></returns>
        public static List<SiteNode> ResolveReferencedNodes( this List<SiteNode> childNodes, SiteStructureHelper structureHelper)
        {
            // Keeps the list's order and length. A reference whose target id is not in the
            // container becomes a null entry. A reference node that is not a DynamicNode, or has
            // no target id, passes through unchanged.
            return childNodes.Select(n => {
                if (n.ContentType.GetValueOrDefault() == eNodeContentType.NodeReference)
                {
                    if (n is DynamicNode dynamicNodeReference)
                    {
                        if (dynamicNodeReference.FkNodeReference.HasValue)
                        {
                            SiteNode? referenceNode = structureHelper.Container().NodeById(dynamicNodeReference.FkNodeReference.Value);

                            if (referenceNode == null)
                                return null;

                            return referenceNode.GetParentNodeForAlternate();
                        }
                    }
                }

                return n;
            }).ToList();
        }

        /// <summary>
        /// Use preferred language node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="preferredCulture"></param>
        /// <returns></returns>
        public static SiteNode UsePreferredLanguageNode(this SiteNode node, AvailableCultures? preferredCulture)
        {
            // Falls back to the node itself when no culture is given, the node has no alternates,
            // or no alternate has that culture.
            node = ((preferredCulture.HasValue && !node.Alternate.IsEmpty()) ? node.Alternate.FirstOrDefault(a => a.Culture == preferredCulture) : null) ?? node;

            return node;
        }

    }
}
