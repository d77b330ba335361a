/*
 * Wraps a SiteNode for rendering and loads its content lazily. Most properties cache their first
 * result in a protected field and draw on the full NodeEntity, the request's NodeViewCache or the
 * URL helper; setters replace the cached value. Node must be assigned after construction before
 * these properties are read. The static FindArticles and FindArticleNodes build a two-level query.
 * An inner select filters and orders list-article nodes, and an outer query joins them back to the
 * node table with related tables. An EntityProjector then merges the resulting rows into models.
 */
namespace QuaraNo.Cms.Nodes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Routing;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.Extensions.FileProviders;
    using Microsoft.Extensions.Options;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Common.Imaging;
    using QuaraNo.Common.Mimetypes;
    using QuaraNo.Orm;
    using QuaraNo.Orm.Entities;

    public class ViewNodeModel
    {
        /// <summary>
        /// Caches for the lazy properties. Null means not yet loaded, so a value that really is
        /// null is looked up again on every read.
        /// </summary>
        protected string _article = null;
        protected string _articleShort = null;
        protected string _layout = null;
        protected string _pageTitle = null;
        protected string _description = null;
        protected NodeEntity _entity = null;
        protected List<string> _tags = null;
        protected eNodeArticleFormat? _articleFormat = null;
        protected DateTime? _dateArticle = null;

        /// <summary>
        /// Records that View was resolved, so a null result is cached too and not looked up again.
        /// </summary>
        protected bool _viewChecked = false;
        protected string _url = null;
        protected NodeViewEntity _view = null;
        protected MediaEntity _media = null;
        /// <summary>
        /// Set only when the entity has a default media key, so nodes without one recheck cheaply
        /// on each read.
        /// </summary>
        protected bool _mediaFetched = false;

        /// <summary>
        /// Only the request context is stored here; Node is assigned later.
        /// </summary>
        public ViewNodeModel(CmsRequestContext requestContext)
        {
            this.RequestContext = requestContext;
        }

        /// <summary>
        /// Loads the full NodeEntity by Node.Id on first use, through its own EntityHelper rather
        /// than the request context's. It returns null while Node is null. If no row is found it
        /// stays null and is queried again on the next read.
        /// </summary>
        protected virtual NodeEntity Entity
        {
            get
            {
                if (this._entity == null && this.Node != null)
                {
                    using EntityHelper eh = EntityHelper.Create();

                    this._entity = eh.FetchEntity<NodeEntity>(NodeFields.Id == this.Node.Id);
                }

                return this._entity;
            }
        }

        /// <summary>
        /// Asks the node for its layout id for the current domain and DNS, then finds that id in
        /// the cached view list. It returns that entry's ViewPath, or null when the node, the id or
        /// a match is missing. Unlike View, it does not filter on ViewType.
        /// </summary>
        protected virtual string GetLayout()
        {
            if (this.Node != null)
            {
                uint? fkViewLayout = null;

                fkViewLayout = this.Node.GetLayout(this.RequestContext.Domain, this.RequestContext.DomainDns);
                if (fkViewLayout != null)
                {
                    NodeViewEntity viewEntity = this.RequestContext.NodeViewCache().FirstOrDefault(
                        v => v.Id == fkViewLayout
                        );

                    if (viewEntity != null)
                    {
                        return viewEntity.ViewPath;
                    }
                }
            }

            return null;
        }

        public virtual SiteNode Node { get; set; }
        public virtual CmsRequestContext RequestContext { get; set; }

        public virtual string Article
        {
            // Entity is dereferenced directly, so this expects a set Node whose entity exists;
            // Description and ArticleFormat use ?. instead.
            get { return this._article ??= this.Entity.Article; }
            set { this._article = value; }
        }

        public virtual string ArticleShort
        {
            get { return this._articleShort ??= this.Entity.ArticleShort; }
            set { this._articleShort = value; }
        }

        public virtual string Url
        {
            // The URL is built once from the node through the request's IUrlHelper and then
            // reused.
            get { return this._url ??= this.RequestContext.GetService<IUrlHelper>().Action(this.Node); }
            set { this._url = value; }
        }

        /// <summary>
        /// An explicit FkView takes precedence; only when it is null is the node asked for its view
        /// for the current domain and DNS. Either way, only cache entries of type View qualify.
        /// Example: FkView 12 whose cache entry is not a View leaves the result null, and the
        /// domain fallback is not tried.
        /// </summary>
        public virtual NodeViewEntity View
        {
            get
            {
                if (this._viewChecked == false)
                {
                    uint? fkView = null;

                    if ((fkView = this.Node.FkView) != null)
                    {
                        this._view = this.RequestContext.NodeViewCache()
                            .FirstOrDefault(v => v.Id == fkView && v.ViewType == eNodeViewType.View);
                    }
                    else if ((fkView = this.Node.GetView(this.RequestContext.Domain, this.RequestContext.DomainDns)) != null)
                    {
                        this._view = this.RequestContext.NodeViewCache()
                            .FirstOrDefault(v => v.Id == fkView && v.ViewType == eNodeViewType.View);
                    }

                    this._viewChecked = true;
                }

                return this._view;
            }
        }

        public virtual DateTime? DateArticle
        {
            // Same lazy pattern as the other properties, written as ?? with an assignment.
            get { return this._dateArticle ?? (this._dateArticle = this.Entity.DateArticle); }
            set { this._dateArticle = value; }
        }

        public virtual string PageTitle
        {
            get { return this._pageTitle ??= this.getPageTitle(); }
            set { this._pageTitle = value; }
        }

        /// <summary>
        /// A node without a content type is treated as a CmsPage. Link nodes use their menu title;
        /// every other type uses Title.
        /// </summary>
        private string getPageTitle()
        {
            eNodeContentType contentType = this.Node.ContentType ?? eNodeContentType.CmsPage;
            switch (contentType)
            {
                case eNodeContentType.Link:
                    return this.Node.TitleMenu;

                default:
                    return this.Node.Title;
            }
        }

        public virtual string Description
        {
            // Entity?. yields null when there is no node, and that null is not cached.
            get { return this._description != null ? this._description : this._description = this.Entity?.Description; }
            set { this._description = value; }
        }

        public virtual eNodeArticleFormat? ArticleFormat
        {
            get { return this._articleFormat ??= this.Entity?.ArticleFormat; }
            set { this._articleFormat = value; }
        }

        /// <summary>
        /// Fetches the default media once, only when the entity names one, using the request
        /// context's EntityHelper.
        /// </summary>
        public virtual MediaEntity DefaultMedia
        {
            get
            {
                if (_mediaFetched == false && _media == null && this.Entity != null)
                {
                    if (this.Entity.FkDefaultMedia != null)
                    {
                        this._mediaFetched = true;
                        using EntityHelper eh = this.RequestContext.CreateEntityHelper();
                        
                        this._media = eh.FetchEntity<MediaEntity>(
                            MediaFields.Id == this.Entity.FkDefaultMedia
                            );
                    }
                }

                return this._media;
            }
        }

        /// <summary>
        /// Not cached: each read runs a new query for all media of the node, ordered by Prio. A
        /// missing node gives null rather than an empty list.
        /// </summary>
        public virtual List<MediaEntity> Files
        {
            get
            {
                if (this.Node == null)
                {
                    return null;
                }

                using EntityHelper eh = this.RequestContext.CreateEntityHelper();

                return eh.FetchCollection<MediaEntity>(
                    MediaFields.FkNode == this.Node.Id, 
                    new OrderByCollection(MediaFields.Prio));
            }
        }

        /// <summary>
        /// You are unable to set the layout when using Razor. You must use .cshtml and retrieve the layout in NodeResult. You can also use Controllers if you rather do not want to use Razor and use static views and partial views for all the rendering. DO NOT USE AT ALL, MUST BE USED THROUGH NodeResult!
        /// </summary>
        public virtual string Layout
        {
            // The resolved layout is cached, so GetLayout runs once unless the result is null.
            get { return this._layout ??= this.GetLayout(); }
            set { this._layout = value; }
        }

        /// <summary>
        /// Joins node-tag links to tags, keeps the links of this node and sorts by tag text. The
        /// result is cached once Node is set.
        /// </summary>
        public virtual List<string> Tags
        {
            get
            {
                if (this.Node != null && this._tags == null)
                {
                    using EntityHelper eh = this.RequestContext.CreateEntityHelper();

                    Query q = new Query()
                        .SetTable(TagFields.Table)
                        .AddJoin(new Join(JoinType.InnerJoin, NodeTagFields.FkTag, TagFields.Id))
                        .AddCondition(NodeTagFields.FkNode == this.Node.Id)
                        .AddOrder(TagFields.Tag);

                    this._tags = eh.FetchListSingleField<string>(TagFields.Tag, q);
                }

                return this._tags;
            }
        }

        /// <summary>
        /// The instance overloads open an EntityHelper from the request context and delegate with
        /// the current time. Absent pagesize and tag are passed as null.
        /// </summary>
        public virtual List<ArticleModel> GetListArticles(ListArticleSelection selection, uint? page)
        {
            using EntityHelper eh = this.RequestContext.CreateEntityHelper();

            return FindArticles(eh, this.Node, selection, page, null, null);
        }
        public virtual List<ArticleModel> GetListArticles(ListArticleSelection selection, uint? page, uint? pagesize)
        {
            using EntityHelper eh = this.RequestContext.CreateEntityHelper();

            return FindArticles(eh, this.Node, selection, page, pagesize, null);
        }
        public virtual List<ArticleModel> GetListArticles(ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            using EntityHelper eh = this.RequestContext.CreateEntityHelper();

            return FindArticles(eh, this.Node, selection, page, pagesize, tag);
        }
        /// <summary>
        /// Static entry point that opens its own EntityHelper instead of using a request context.
        /// </summary>
        public static List<ArticleModel> FindArticles(SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            using EntityHelper eh = EntityHelper.Create();

            return FindArticles(eh, node, selection, page, pagesize, tag);
        }

        /// <summary>
        /// Uses DateTime.Now as the moment for the News time window.
        /// </summary>
        public static List<DynamicNode> FindArticleNodes(EntityHelper entityHelper, SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            return FindArticleNodes(entityHelper, node, selection, page, pagesize, tag, DateTime.Now);
        }
        /// <summary>
        /// Returns null for a missing node, whereas FindArticles returns an empty list. The inner
        /// select keeps list-article nodes with a DateArticle whose PkId equals node.Id. The outer
        /// query applies the pager, so paging runs over the joined result; null page and size are
        /// passed as 0.
        /// </summary>
        public static List<DynamicNode> FindArticleNodes(EntityHelper entityHelper, SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag, DateTime moment)
        {
            if (node == null)
            {
                return null;
            }

            EntityProjector<DynamicNode> projector = EntityProjector<DynamicNode>.CreateFromModel();
            var innerSelect = new Query()
                .SetTable(NodeFields.Table)
                .AddJoin(NodeFields.Relations.NodeList, JoinType.LeftJoin)
                .AddJoin(NodeFields.Relations.NodeView, JoinType.LeftJoin)
                .AddCondition(NodeFields.PkId == node.Id 
                    & NodeFields.ContentType == eNodeContentType.ListArticle
                    & NodeFields.DateArticle != null);
            // The tag filter is added only when tag.Exists() holds, and an inner join then keeps
            // nodes linked to that tag.
            if (tag.Exists())
            {
                innerSelect
                    .AddJoin(new Join(JoinType.InnerJoin, NodeTagFields.FkNode, NodeFields.Id))
                    .AddCondition(NodeTagFields.FkTag == tag.Id);
            }

            // News keeps published nodes visible at the moment. Example: at 10:00, an article
            // dated 09:00 with DateEnd 10:00 is excluded, because DateEnd must be strictly later.
            // Other selections skip both state and date filters but keep the newest-first order.
            if (selection == ListArticleSelection.News)
            {
                innerSelect
                    .AddCondition(NodeFields.State == eNodeState.Publish)
                    .AddCondition(NodeFields.DateArticle <= moment & (NodeFields.DateEnd == null | NodeFields.DateEnd > moment))
                    .AddOrder(NodeFields.DateArticle, OrderByDirection.Desc);
            }
            else
            {
                innerSelect
                    .AddOrder(NodeFields.DateArticle, OrderByDirection.Desc);
            }

            // Just change the select as all the mapped fields are still available, and just add the paging after the order is done on dateArticle
            var query = new Query()
                .SetTable(NodeFields.Table)
                .AddJoin(innerSelect, NodeFields.Id.Field, NodeFields.Id.Field, JoinType.InnerJoin)
                .AddJoin(NodeFields.Relations.NodeList, JoinType.LeftJoin)
                .AddJoin(NodeFields.Relations.NodeView, JoinType.LeftJoin)
                .AddGroupingAndFields(projector)
                .UsePager(new SimplePagerModel
                {
                    Page = page ?? 0,
                    PageSize = pagesize ?? 0
                });

            // The projector runs the query and merges the rows into DynamicNode models.
            return projector.Merge(entityHelper, query);
        }

        public static List<ArticleModel> FindArticles(EntityHelper entityHelper, SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag)
        {
            return FindArticles(entityHelper, node, selection, page, pagesize, tag, DateTime.Now);
        }
        /// <summary>
        /// A missing node or node id gives an empty list; otherwise the single id is wrapped in a
        /// list.
        /// </summary>
        public static List<ArticleModel> FindArticles(EntityHelper entityHelper, SiteNode node, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag, DateTime moment)
        {
            if (node?.Id == null)
            {
                return [];
            }

            return FindArticles(entityHelper, [(node.Id.Value)], selection, page, pagesize, tag, moment);
        }

        /// <summary>
        /// Empty input returns an empty list without a query. Unlike FindArticleNodes, this version
        /// always requires the Publish state, for every selection. The pager sits on the inner
        /// select, so the page counts article nodes before the outer joins add one row per tag.
        /// </summary>
        public static List<ArticleModel> FindArticles(EntityHelper entityHelper, List<uint> fkNodes, ListArticleSelection selection, uint? page, uint? pagesize, TagEntity tag, DateTime moment)
        {
            if (fkNodes.IsEmpty())
            {
                return [];
            }

            EntityProjector<ArticleModel> projector = EntityProjector<ArticleModel>.CreateFromModel();
            var innerSelect = new Query()
                .SetTable(NodeFields.Table)
                .AddCondition(NodeFields.PkId == fkNodes 
                    & NodeFields.ContentType == eNodeContentType.ListArticle
                    & NodeFields.DateArticle != null
                    & NodeFields.State == eNodeState.Publish)
                .UsePager(new SimplePagerModel
                {
                    Page = page ?? 0,
                    PageSize = pagesize ?? 0
                });
            // The joins are left joins, but the FkTag condition keeps only nodes linked to the
            // given tag.
            if (tag.Exists())
            {
                innerSelect
                    .AddJoin(NodeFields.Relations.NodeTags, JoinType.LeftJoin)
                    .AddJoin(NodeTagFields.Relations.Tags, JoinType.LeftJoin)
                    .AddCondition(NodeTagFields.FkTag == tag.Id);
            }

            // News also enforces the time window: DateArticle at or before the moment, and DateEnd
            // null or after it.
            if (selection == ListArticleSelection.News)
            {
                innerSelect
                    .AddCondition(NodeFields.DateArticle <= moment & (NodeFields.DateEnd == null | NodeFields.DateEnd > moment))
                    .AddOrder(NodeFields.DateArticle, OrderByDirection.Desc);
            }
            else
            {
                innerSelect
                    .AddOrder(NodeFields.DateArticle, OrderByDirection.Desc);
            }

            // Joins each selected article to its default media and all of its tags. The
            // projector's grouping lets Merge fold the extra rows back into one ArticleModel per
            // node.
            var query = new Query()
                .SetTable(NodeFields.Table)
                .AddJoin(innerSelect, NodeFields.Id.Field, NodeFields.Id.Field, JoinType.InnerJoin)
                .AddJoin(NodeFields.Relations.DefaultMedia, JoinType.LeftJoin)
                .AddJoin(NodeFields.Relations.NodeTags, JoinType.LeftJoin)
                .AddJoin(NodeTagFields.Relations.Tags, JoinType.LeftJoin)
                .AddGroupingAndFields(projector);

            return projector.Merge(entityHelper, query);
        }
    }
}
