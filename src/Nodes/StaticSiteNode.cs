/*
 * A site node whose properties are set directly, with a controller, action, parent and children.
 * It carries no profiles, files or tags and counts as valid for every domain. DummySiteNode only
 * adds an empty Children list, so its children can be enumerated and added to without a null
 * check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;

namespace QuaraNo.Cms.Nodes
{
    public class StaticSiteNode : SiteNodeBase, SiteNode
    {
        /// <summary>
        /// These members are left out of data-contract serialization, so a serialized tree goes
        /// down through Children but never back up through Parent.
        /// </summary>
        [IgnoreDataMember]
        public override string Url { get; set; }
        [IgnoreDataMember]
        public string Action {get;set;}
        [IgnoreDataMember]
        public string Controller {get;set;}
        [IgnoreDataMember]
        public SiteNode Parent { get; set; }
        public virtual List<SiteNode> Children { get; set; }
        public virtual List<SiteNode> Alternate { get; set; }

        public virtual List<NodeProfileModel> Profiles => null;
        public virtual List<NodeFileModel> Files => null;
        public virtual List<string> Tags => null;

        /// <summary>
        /// Admins pass every restriction. For anyone else, a set role and a set access id must each
        /// be granted. Example: role set, access id null and role granted gives true.
        /// </summary>
        public virtual bool IsAuthorized(CmsRequestContext requestContext)
        {
            if (FkAuthorizationAccess == null && AuthorizationRole == null)
                return true;
            if (requestContext.IsAdmin())
                return true;
            if (AuthorizationRole != null)
                if (!requestContext.IsAuthorized(AuthorizationRole.Value))
                    return false;
            if (FkAuthorizationAccess != null)
                if (!requestContext.IsAuthorized(FkAuthorizationAccess.Value))
                    return false;

            return true;
        }

        public bool IsValidForDomain(IDomainEntity domain)
        {
            return true;
        }
    }

    public class DummySiteNode : StaticSiteNode
    {
        public override List<SiteNode> Children { get; set; } = new List<SiteNode>();
    }
}
