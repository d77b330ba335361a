/*
 * Lets a SiteNode, or a list of them, fetch its articles directly. Each call opens its own
 * EntityHelper and delegates to ViewNodeModel.FindArticles with the current time.
 */
namespace QuaraNo.Cms.Nodes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Orm.Entities;

    public static class ViewNodeSiteNodeExtensions
    {
        /// <summary>
        /// A null node or node id gives an empty list, because FindArticles checks node?.Id.
        /// </summary>
        public static List<ArticleModel> GetListArticles(this SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            using EntityHelper eh = EntityHelper.Create();

            return ViewNodeModel.FindArticles(eh, node, selection, page, pagesize, tag);
        }

        /// <summary>
        /// An empty list returns early without opening an EntityHelper. Every node must have an Id,
        /// since Id.Value is read for each one.
        /// </summary>
        public static List<ArticleModel> GetListArticles(this List<SiteNode> nodes, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            if (nodes.IsEmpty())
            {
                return [];
            }

            using EntityHelper eh = EntityHelper.Create();

            return ViewNodeModel.FindArticles(eh, nodes.Select(n => n.Id.Value).ToList(), selection, page, pagesize, tag, DateTime.Now);
        }
    }
}
