/*
 * Abstract base for site nodes. Its properties hold a node's columns, and the field attributes tie
 * each property to a column of the node, node view or node list tables for mapping. The layout,
 * view and profile lookups return null here and are virtual, so subclasses can override them.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Nodes;

public abstract class SiteNodeBase
{
    [EntityProjector(true)]
    [NodeField(NodeFieldIndex.Id)]
    public virtual uint? Id { get; set; }
    /// <summary>
    /// Url maps to both the view path and the node URL column, and the priorities rank these two
    /// sources.
    /// </summary>
    [NodesViewsField(NodesViewsFieldIndex.ViewPath, Priority = 1)]
    [NodeField(Entities.NodeFieldIndex.Url, Priority = 2)]
    public virtual string Url { get; set; }
    [NodeField(NodeFieldIndex.Culture)]
    public virtual AvailableCultures? Culture { get; set; }
    [NodeField(NodeFieldIndex.FkDomain)]
    public virtual uint? FkDomainUrl { get; set; }
    [NodeField(NodeFieldIndex.PkId)]
    public virtual uint? PkId { get; set; }
    [NodeField(NodeFieldIndex.Prio)]
    public virtual uint? Prio { get; set; }
    [NodeField(NodeFieldIndex.TitleMenu)]
    public virtual string TitleMenu { get; set; }
    [NodeField(NodeFieldIndex.Title)]
    public virtual string Title { get; set; }
    [NodeField(NodeFieldIndex.ContentType)]
    public virtual Entities.eNodeContentType? ContentType { get; set; }
    [NodeField(NodeFieldIndex.State)]
    public virtual eNodeState State { get; set; }
    [NodeField(NodeFieldIndex.FkAuthorizationAccess)]
    public virtual uint? FkAuthorizationAccess { get; set; }
    /// <summary>
    /// This property has no field attribute, so no column mapping fills it.
    /// </summary>
    public virtual CmsAuthorizationRoles? AuthorizationRole { get; set; }
    [NodeField(NodeFieldIndex.FkView)]
    public virtual uint? FkView { get; set; }
    [NodeField(NodeFieldIndex.FkActionUrl)]
    public virtual uint? FkActionUrl { get; set; }
    [NodeField(NodeFieldIndex.Label)]
    public virtual string Label { get; set; }
    [NodeField(NodeFieldIndex.Classid)]
    public virtual string ClassID { get; set; }
    /// <summary>
    /// It is mapped to the "don't allow indexing" column, so right after loading it holds the
    /// inverse. SiteStructureHelper flips it when it builds the tree.
    /// </summary>
    [NodeField(NodeFieldIndex.DontAllowIndexing)]
    public virtual bool AllowIndexing { get; set; }
    [NodeField(NodeFieldIndex.HttpsRequired)]
    public virtual bool HttpsRequired { get; set; }
    
    [NodeField(NodeFieldIndex.DateModified)]
    public virtual DateTime? ModifiedOn { get; set; }
    /// <summary>
    /// Icon is not virtual, so subclasses cannot override it.
    /// </summary>
    [NodeField(NodeFieldIndex.Icon)]
    public int? Icon { get; set; }
    
    [NodesListsField(NodesListsFieldIndex.Id)]
    public virtual int? ListNode { get; set; }

    public virtual uint? GetLayout(IDomainEntity domain, IDomainDnsEntity dns)
    {
        return null;
    }

    public virtual uint? GetView(IDomainEntity domain, IDomainDnsEntity dns)
    {
        return null;
    }

    public virtual NodeProfileModel FindAndValidateProfileRecursively(CmsRequestContext request)
    {
        return null;
    }
    
}
