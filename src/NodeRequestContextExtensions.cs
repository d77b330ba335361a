/*
 * Resolves the culture, layout and view records that a node profile's foreign keys point to,
 * looking them up in the request's cached culture and node view lists. Each lookup has an entity
 * overload and a model overload with the same body, and GetView also accepts a bare key. A null
 * context, a null profile or an unset key returns null without reading the caches, and a key that
 * matches no cached row also yields null.
 */
using System.Linq;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms
{
    public static class NodeRequestContextExtensions
    {
        public static CultureEntity GetCulture(this CmsRequestContext requestContext, NodeProfileEntity profile)
        {
            if (requestContext == null || profile == null || !profile.FkCulture.HasValue)
            {
                return null;
            }

            // If several cached cultures share the id, the first one in cache order wins.
            return requestContext.CultureCache().FirstOrDefault(c => c.Id == profile.FkCulture.Value);
        }

        public static CultureEntity GetCulture(this CmsRequestContext requestContext, Nodes.NodeProfileModel profile)
        {
            if (requestContext == null || profile == null || !profile.FkCulture.HasValue)
            {
                return null;
            }

            return requestContext.CultureCache().FirstOrDefault(c => c.Id == profile.FkCulture.Value);
        }

        #region NodeView

        /// <summary>
        ///     Gets the layout view.
        /// </summary>
        /// <returns>NodeViewEntity.</returns>
        public static NodeViewEntity GetLayout(this CmsRequestContext request, NodeProfileEntity profile)
        {
            if (request == null || profile == null || !profile.FkLayout.HasValue)
            {
                return null;
            }

            // Both the id and the view type must match, so a view whose id equals FkLayout but
            // whose type is View is not returned as a layout, and the method yields null.
            return request.NodeViewCache().FirstOrDefault(v => v.Id == profile.FkLayout && v.ViewType == eNodeViewType.Layout);
        }

        /// <summary>
        ///     Gets the layout view.
        /// </summary>
        /// <returns>NodeViewEntity.</returns>
        public static NodeViewEntity GetLayout(this CmsRequestContext request, Nodes.NodeProfileModel profile)
        {
            if (request == null || profile == null || !profile.FkLayout.HasValue)
            {
                return null;
            }

            return request.NodeViewCache().FirstOrDefault(v => v.Id == profile.FkLayout && v.ViewType == eNodeViewType.Layout);
        }

        /// <summary>
        ///     Gets the view.
        /// </summary>
        /// <returns>NodeViewEntity.</returns>
        public static NodeViewEntity GetView(this CmsRequestContext request, NodeProfileEntity profile)
        {
            if (request == null || profile == null || !profile.FkView.HasValue)
            {
                return null;
            }

            // This is the same rule as GetLayout with the type reversed: only entries of type View
            // count.
            return request.NodeViewCache().FirstOrDefault(v => v.Id == profile.FkView && v.ViewType == eNodeViewType.View);
        }

        /// <summary>
        ///     Gets the view.
        /// </summary>
        /// <returns>NodeViewEntity.</returns>
        public static NodeViewEntity GetView(this CmsRequestContext request, Nodes.NodeProfileModel profile)
        {
            if (request == null || profile == null || !profile.FkView.HasValue)
            {
                return null;
            }

            return request.NodeViewCache().FirstOrDefault(v => v.Id == profile.FkView && v.ViewType == eNodeViewType.View);
        }

        /// <summary>
        ///     Gets the view.
        /// </summary>
        /// <returns>NodeViewEntity.</returns>
        public static NodeViewEntity GetView(this CmsRequestContext request, uint? fkView)
        {
            // This overload serves callers that hold only a key; a null fkView returns null before
            // the cache is read.
            if (request == null || !fkView.HasValue)
            {
                return null;
            }

            return request.NodeViewCache().FirstOrDefault(v => v.Id == fkView && v.ViewType == eNodeViewType.View);
        }

        #endregion
    }
}
