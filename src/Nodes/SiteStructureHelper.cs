/*
 * Builds and caches the site's node tree. FetchCurrent runs one joined query over nodes, profiles,
 * tags, media and action views, projects the rows into DynamicNode objects and fills a
 * CmsNodeContainer. Container returns the cached copy. The cache depends on the modified-date
 * fields of nodes, profiles, lists and views, and it is also refreshed by ForceUpdate or a
 * CmsEvents OnNodeUpdate. ValidateUniquePathForDomain works on a freshly fetched tree, while
 * GetDomainMatchingNode uses the cached one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Events;
using QuaraNo.Cms.Common;
using QuaraNo.Common.Extensions.Lists;

namespace QuaraNo.Cms.Nodes
{
    public class SiteStructureHelper : ICacheControl
    {
        public readonly CmsEvents CmsEvents;

        protected EntityProjector<DynamicNode> _nodeProjector { get; } =
            EntityProjector<DynamicNode>.CreateFromModel();
        /// <summary>
        /// Only these content types, plus nodes with no type, enter the tree. List articles and any
        /// other type missing from this list are left out.
        /// </summary>
        public readonly List<eNodeContentType> StructuredNodeTypes =
            new List<eNodeContentType>()
            {
                eNodeContentType.Action,
                eNodeContentType.Link,
                eNodeContentType.List,
                eNodeContentType.Partial,
                eNodeContentType.Profiler,
                eNodeContentType.Redirect,
                eNodeContentType.Seperator,
                eNodeContentType.CmsPage,
                eNodeContentType.CmsPageAlternate,
                eNodeContentType.HtmlPage,
                eNodeContentType.NodeReference,
                eNodeContentType.Component
            };

        public SiteStructureHelper(CmsEvents cmsEvents)
        {
            CmsEvents = cmsEvents;
            _siteStructureCache = new CacheMethodOutput<NodeContainer>
            {
                Dependencies = new List<iEntityField>()
                {
                    NodeFields.DateModified,
                    NodeProfileFields.DateModified,
                    NodeListFields.DateModified,
                    NodeViewFields.DateModified
                },
                MethodCall = () => FetchCurrent(),
            };

            // Any node update raised through CmsEvents forces the cached tree to refresh.
            CmsEvents.OnNodeUpdate += () => _siteStructureCache.ForceUpdate();
        }

        public virtual void ForceUpdate()
        {
            _siteStructureCache?.ForceUpdate();
        }

        protected virtual CacheMethodOutput<NodeContainer> _siteStructureCache { get; }
        public virtual NodeContainer FetchCurrent()
        {
            using EntityHelper helper = EntityHelper.Create();
            // The helper created above is disposed when this returns, after the container is fully
            // built.
            return FetchCurrent(helper);
        }

        public virtual NodeContainer FetchCurrent(EntityHelper entityHelper)
        {
            DateTime dirtyDate = DateTime.Now;
            // The view join applies only to Action nodes and matches FkActionUrl to a view id.
            // Rows are ordered by node priority and then by media priority before the projector's
            // grouping.
            Query query = new Query()
                .SetTable(NodeFields.Table)
                .AddJoin(NodeFields.Relations.Profiles, JoinType.LeftJoin)
                .AddJoin(NodeFields.Relations.NodeTags, JoinType.LeftJoin)
                .AddJoin(NodeTagFields.Relations.Tags, JoinType.LeftJoin)
                .AddJoin(NodeFields.Relations.Media, JoinType.LeftJoin)
                .AddJoin(NodeViewFields.Table, JoinType.LeftJoin,
                    NodeFields.FkActionUrl == NodeViewFields.Id & NodeFields.ContentType == eNodeContentType.Action)
                .AddCondition(NodeFields.ContentType == null | NodeFields.ContentType == StructuredNodeTypes)
                .AddOrder(NodeFields.Prio)
                .AddOrder(MediaFields.Prio)
                .AddGroupingAndFields(_nodeProjector);

            var nodeContainer = new CmsNodeContainer();
            var nodes = new List<SiteNode>();
            foreach (DynamicNode node in _nodeProjector.Merge(entityHelper, query))
            {
                // The column stores "don't allow indexing", so the value is negated here to mean
                // what the property name says.
                node.AllowIndexing = !node.AllowIndexing;
                node.HttpsRequired = node.HttpsRequired;
                nodes.Add(node);
            }
            
            
            nodeContainer.Fill(nodes);

            return nodeContainer;
        }
        public virtual NodeContainer Container()
        {
            return _siteStructureCache.GetObject(() => FetchCurrent());
        }
        public virtual CmsPathValidation ValidateUniquePathForDomain(EntityHelper entityHelper, NodeEntity entity)
        {
            // An unpublished node cannot clash, so it is reported as NotPublished without any
            // lookup.
            if (entity.State != eNodeState.Publish)
                return CmsPathValidation.NotPublished;

            // This uses a fresh fetch on the caller's EntityHelper rather than the cache, so the
            // check is not based on a stale tree.
            NodeContainer container = FetchCurrent(entityHelper);

            if (entity.PkId != null)
            {
                SiteNode parentNode = container.NodeById(entity.PkId.Value);
                if (parentNode == null)
                    return CmsPathValidation.ParentNotFound;
                // The domains are taken from the parent, which must be in the tree; the entity
                // itself may not be in it yet.
                List<uint> parentDomains = parentNode.FindAllDomains();
                
                List<QuaraNo.Cms.Entities.NodeEntity> existing = entityHelper.FetchCollection<NodeEntity>(
                    NodeFields.Url == entity.Url & NodeFields.State == eNodeState.Publish);

                foreach (QuaraNo.Cms.Entities.NodeEntity existingEntity in existing)
                {
                    if (existingEntity.Id != entity.Id)
                    {
                        // An existing node that is absent from the tree, such as one whose type
                        // the query filters out, is judged by its parent's domains instead.
                        SiteNode existingSiteNode = container.NodeById(existingEntity.Id) ??
                                                    (existingEntity.PkId == null ? null : container.NodeById(existingEntity.PkId.Value));
                        // Example: parent domains {1, 2} and existing-node domains {2, 5} share 2,
                        // so the URL is already taken.
                        if (existingSiteNode != null)
                            if (existingSiteNode.FindAllDomains().Intersect(parentDomains).Count() > 0)
                                return CmsPathValidation.PathExistsInDomain;
                    }
                }
            }
            else
            {
                // A node without a parent is never accepted.
                return CmsPathValidation.ParentNotFound;
            }

            return CmsPathValidation.Ok;
        }

        /// <summary>
        /// Returns the first entity, in list order, whose node's domains include the request's
        /// domain. If none matches, it falls back to the single entity whose node has no domains.
        /// It returns null when there are several such entities or none.
        /// </summary>
        public virtual NodeEntity GetDomainMatchingNode(CmsRequestContext requestContext,
            List<NodeEntity> nodeEntities)
        {
            NodeContainer container = Container();
            List<NodeEntity> exclude = null;
            foreach (NodeEntity entity in nodeEntities)
            {
                SiteNode existingSiteNode = container.NodeById(entity.Id) ??
                                            (entity.PkId == null ? null : container.NodeById(entity.PkId.Value));
                
                if (existingSiteNode != null)
                {
                    List<uint> includedDomains = existingSiteNode.FindAllDomains();
                    if (includedDomains.IsEmpty())
                    {
                        (exclude ?? (exclude = new List<NodeEntity>())).Add(entity);
                        continue;
                    }
                    if(includedDomains.Contains(requestContext.Domain.Id))
                        return entity;
                }
            }
            if (exclude.IsEmpty() || exclude.Count != 1)
                return null;
            return exclude.First();
        }
    }
}
