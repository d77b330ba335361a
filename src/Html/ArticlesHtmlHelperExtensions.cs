using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Html
{
    /// <summary>
    /// Extensions for helper articles
    /// </summary>
    public static class ArticlesHtmlHelperExtensions
    {
        /// <summary>
        /// Finds the articles.
        /// </summary>
        /// <param name="htmlHelper">The HTML helper.</param>
        /// <param name="node">The node.</param>
        /// <param name="selection">The selection.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public static List<QuaraNo.Cms.Nodes.ArticleModel> FindArticles(this IHtmlHelper htmlHelper, SiteNode node, ListArticleSelection? selection, uint? page, uint? pageSize) {
            // Opens its own EntityHelper and disposes it when the method returns.
            using (QuaraNo.Orm.Entities.EntityHelper entityHelper = QuaraNo.Orm.Entities.EntityHelper.Create())
            {
                // Defaults: page 1 and 25 articles per page. The list is built before the helper
                // is disposed.
                return ViewNodeModel.FindArticles(entityHelper, node, selection ?? ListArticleSelection.All, page ?? 1, pageSize ?? 25, null);
            }
        }
    }
}
