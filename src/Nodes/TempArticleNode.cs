/*
 * Wraps a list-article NodeEntity as a site node under a given parent. Identity and text fields
 * are read straight from the entity. Profiles, authorization, domain validity, layout and view all
 * come from the parent, so the parent must be non-null before any of these are used.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Extensions.RequestContext;

namespace QuaraNo.Cms.Nodes
{
    public class TempArticleNode : SiteNodeBase, SiteNode
    {
        private NodeEntity _node;

        public TempArticleNode(NodeEntity node, SiteNode parent)
        {
            // Anything other than a list article is rejected at once, so every instance stands for
            // an article.
            if(node.ContentType != eNodeContentType.ListArticle)
                throw new System.Exception("Node is not an article");
            _node = node;
            Parent = parent;
        }

        /// <summary>
        /// These overrides replace only the getters. Assigning through the inherited setters stores
        /// a value that these getters never read.
        /// </summary>
        public override uint? Id => _node.Id;
        public override string Url => _node.Url;
        public override uint? PkId => _node.PkId;
        public override uint? Prio => _node.Prio;
        public override eNodeContentType? ContentType => _node.ContentType;
        public override string TitleMenu => _node.TitleMenu;
        public override string Title => _node.Title;
        /// <summary>
        /// This throws if the entity's state is null, because Value is read on an empty nullable.
        /// </summary>
        public override Entities.eNodeState State => _node.State!.Value;
        public override uint? FkAuthorizationAccess => _node.FkAuthorizationAccess;
        public override uint? FkView => _node.FkView;
        public override string Label => _node.Label;
        public override string ClassID => _node.ClassID;
        
        [IgnoreDataMember]
        public virtual SiteNode Parent { get; set; }

        public virtual List<NodeProfileModel> Profiles => Parent.Profiles;
        public virtual List<SiteNode> Alternate { get; set; }
        public virtual List<NodeFileModel> Files { get; set; }
        public virtual List<string> Tags { get; set; }
        public virtual List<SiteNode> Children { get; set; }

        public virtual bool IsAuthorized(CmsRequestContext requestContext)
        {
            return Parent.IsAuthorized(requestContext);
        }
        
        public bool IsValidForDomain(IDomainEntity domain)
        {
            return Parent.IsValidForDomain(domain);
        }
        /// <summary>
        /// These are get-only with no initializer, so Controller and Action are always null.
        /// </summary>
        public string Controller { get; }
        public string Action { get; }
        public override uint? GetLayout(IDomainEntity domain, IDomainDnsEntity dns)
        {
            return Parent.GetLayout(domain, dns);
        }

        public override uint? GetView(IDomainEntity domain, IDomainDnsEntity dns)
        {
            return Parent.GetView(domain, dns);;
        }
    }
}
