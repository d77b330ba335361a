using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm;

namespace QuaraNo.Cms.Nodes
{
    /// <summary>
    /// Node container extension
    /// </summary>
    public static class NodeContainerExtensions
    {
        /// <summary>
        /// Find for article node in site nodes by url
        /// </summary>
        /// <param name="nodeContainer"></param>
        /// <param name="requestContext"></param>
        /// <param name="url"></param>
        /// <returns>SiteNode or null</returns>
        public static SiteNode FindNodeInList(this NodeContainer nodeContainer, CmsRequestContext requestContext, string url)
        {
            // Opens its own EntityHelper for each call and disposes it after the single lookup.
            using (EntityHelper entityHelper = EntityHelper.Create())
            {
                return nodeContainer.FindNodeInList(requestContext, entityHelper, requestContext.Domain, url, null);
            }
        }

        /// <summary>
        /// Find for article node in site nodes by node id
        /// </summary>
        /// <param name="nodeContainer"></param>
        /// <param name="requestContext"></param>
        /// <param name="id"></param>
        /// <returns>SiteNode or null</returns>
        public static SiteNode FindNodeInList(this NodeContainer nodeContainer, CmsRequestContext requestContext, uint id)
        {
            using (EntityHelper entityHelper = EntityHelper.Create())
            {
                return nodeContainer.FindNodeInList(requestContext, entityHelper, requestContext.Domain, null, id);
            }
        }

        /// <summary>
        /// Find for article node in site nodes by url or id
        /// </summary>
        /// <param name="nodeContainer"></param>
        /// <param name="requestContext"></param>
        /// <param name="entityHelper"></param>
        /// <param name="domain"></param>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <returns>SiteNode or null</returns>
        private static SiteNode FindNodeInList(this NodeContainer nodeContainer, CmsRequestContext requestContext, EntityHelper entityHelper, IDomainEntity domain, string url, uint? id)
        {
                // Only published ListArticle rows are searched. These are not in the page tree, so
                // they are fetched from storage.
                Query query = new Query()
                .SetTable(NodeFields.Table)
                .AddCondition(NodeFields.ContentType == eNodeContentType.ListArticle & NodeFields.State == eNodeState.Publish);

            if (!string.IsNullOrEmpty(url))
            {
                query.AddCondition(NodeFields.Url == url);
            }
            else
            {
                // Used when the url is null or empty, and then id is the only filter.
                query.AddCondition(NodeFields.Id == id);
            }

            NodeEntity nodeEntity = entityHelper.FetchEntity<NodeEntity>(query);
            // The article is wrapped with its parent page from the site structure. A row with no
            // PkId throws on Value.
            SiteNode node = nodeEntity.Exists() ? new TempArticleNode(nodeEntity, requestContext.SiteStructure().NodeById(nodeEntity.PkId.Value)) : null;

            // Articles not valid for the domain are treated as not found.
            if (node == null || !node.IsValidForDomain(domain))
                return null;

            return node;
        }
    }
}
