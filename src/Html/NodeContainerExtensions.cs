/*
 * Resolves a dynamic node's referenced node by ID from the container; for anything else, returns
 * null.
 */
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Html
{
	public static class NodeContainerExtensions {
		public static SiteNode NodeByReference(this NodeContainer container, SiteNode node) {
			if (node is DynamicNode dynamicNode && dynamicNode.FkNodeReference is uint referenceId) {
				return container.NodeById(referenceId);
			}
			return null;
		}
	}
}
