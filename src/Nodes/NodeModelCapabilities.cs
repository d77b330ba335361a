/*
 * Fixed tables saying, for each node content type, which fields and features apply, each a
 * predicate that lists the types it accepts. A null type fails every predicate except State, which
 * accepts anything but Profiler. Example: ListArticle passes Url, Title, Article, ArticleShort,
 * ArticleSingleLine, Files, DontAllowIndexing and HttpsRequired, while Seperator passes only
 * TitleMenu and State.
 */
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes
{
    public static class NodeModelCapabilities
    {
        /// <summary>
        /// Only Action nodes carry an action URL; Url below covers the page-like types instead.
        /// </summary>
        public static bool ActionUrl(eNodeContentType? type) =>
            type == eNodeContentType.Action;

        public static bool Url(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Redirect
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// Link, List and Seperator appear here but not in Title, so they get a menu title only.
        /// </summary>
        public static bool TitleMenu(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Link
            || type == eNodeContentType.List
            || type == eNodeContentType.Seperator
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Action
            || type == eNodeContentType.Redirect
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// Partial and Component get a title but no menu title.
        /// </summary>
        public static bool Title(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.Partial
            || type == eNodeContentType.Action
            || type == eNodeContentType.Redirect
            || type == eNodeContentType.CmsPageAlternate
            || type == eNodeContentType.Component;

        /// <summary>
        /// Article and ArticleShort both accept CmsPage, ListArticle and CmsPageAlternate;
        /// HtmlPage, Partial and Action get only the full article.
        /// </summary>
        public static bool Article(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Partial
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        public static bool ArticleShort(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.ListArticle 
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// A single-line article field applies to Link, ListArticle and Redirect.
        /// </summary>
        public static bool ArticleSingleLine(eNodeContentType? type) =>
            type == eNodeContentType.Link
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.Redirect;

        public static bool ArticleFormat(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Partial
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;
        
        public static bool Files(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Link
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Partial
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// Profiler nodes pass only this predicate; every other predicate here rejects them.
        /// </summary>
        public static bool Profiles(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.List
            || type == eNodeContentType.Profiler
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// Component nodes need a view even though they have no article or URL.
        /// </summary>
        public static bool RequiresView(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Component
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        public static bool Description(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Link
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        public static bool Tags(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// The only predicate written as an exclusion, so new or null types pass it by default.
        /// </summary>
        public static bool State(eNodeContentType? type) =>
            type != eNodeContentType.Profiler;

        /// <summary>
        /// DontAllowIndexing and HttpsRequired accept the same six types.
        /// </summary>
        public static bool DontAllowIndexing(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.List
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        public static bool HttpsRequired(eNodeContentType? type) =>
            type == eNodeContentType.CmsPage
            || type == eNodeContentType.List
            || type == eNodeContentType.ListArticle
            || type == eNodeContentType.HtmlPage
            || type == eNodeContentType.Action
            || type == eNodeContentType.CmsPageAlternate;

        /// <summary>
        /// NodeReference nodes pass only this predicate and State.
        /// </summary>
        public static bool FkNodeReference(eNodeContentType? type) =>
            type == eNodeContentType.NodeReference;
    }
}
