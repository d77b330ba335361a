using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes
{
    /// <summary>
    /// Extension class to add NodeView cahce access to the CmsRequestHelper
    /// </summary>
    public static class CmsRequestContextNodeCacheExtensions
    {
        /// <summary>
        /// Get all nodeviews
        /// </summary>
        /// <returns></returns>
        public static List<NodeViewEntity> NodeViewCache(this CmsRequestContext requestContext)
        {
            // Stored per request, so the service cache is read once per request and later calls
            // reuse the same list.
            return requestContext.Storage<List<NodeViewEntity>>(() =>
            {
                EntityCollectionCache<NodeViewEntity> cache = requestContext.GetService<EntityCollectionCache<NodeViewEntity>>();

                return cache.Collection;
            });
        }

        /// <summary>
        /// Filter to show all viewtype layout entities
        /// </summary>
        /// <returns></returns>
        public static List<NodeViewEntity> NodeViewCacheLayoutOnly(this CmsRequestContext requestContext)
        {
            // Returns a new filtered list each call, in cache order, while the view variant below
            // is sorted by Description.
            return NodeViewCache(requestContext).Where(v => v.ViewType == eNodeViewType.Layout).ToList();
        }

        /// <summary>
        /// Filter to show all viewtype view entities, ordered by description
        /// </summary>
        /// <returns></returns>
        public static List<NodeViewEntity> NodeViewCacheViewOnly(this CmsRequestContext requestContext)
        {
            return NodeViewCache(requestContext).Where(v => v.ViewType == eNodeViewType.View).OrderBy(v => v.Description).ToList();
        }
    }
}
