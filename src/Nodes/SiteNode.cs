/*
 * Describes one site node: identity, url and culture, menu texts, content type, state and
 * authorization, tree links, profiles, files and tags. ClassID, Parent, Children and Alternate are
 * its only settable members.
 */
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Nodes;



public interface SiteNode
{
    uint? Id { get; }
    string Url { get; }
    uint? FkDomainUrl { get; }
    AvailableCultures? Culture { get; }
    uint? PkId { get; }
    uint? Prio { get; }
    string Label { get; }
    string ClassID { get; set; }
    string TitleMenu { get; }
    string Title { get; }
    uint? FkAuthorizationAccess { get; }
    eNodeContentType? ContentType { get; }
    eNodeState State { get; }
    CmsAuthorizationRoles? AuthorizationRole { get; }
    uint? FkView { get; }
    uint? FkActionUrl { get; }
    bool AllowIndexing { get; }
    bool HttpsRequired { get; }
    DateTime? ModifiedOn { get; }
    int? Icon { get; }
    /// <summary>
    /// Parent, Children and Alternate hold the node's place in the tree and its alternates, and can
    /// be assigned from outside.
    /// </summary>
    SiteNode Parent { get; set; }
    List<SiteNode> Children { get; set; }
    List<SiteNode> Alternate { get; set; }
    List<NodeProfileModel> Profiles { get; }
    List<NodeFileModel> Files { get; }
    List<string> Tags { get; }
    /// <summary>
    /// The authorization and profile checks take the request context, while the domain check takes
    /// only the domain entity.
    /// </summary>
    bool IsAuthorized(CmsRequestContext requestContext);
    bool IsValidForDomain(IDomainEntity domain);
    string Controller { get; }
    string Action { get; }
    NodeProfileModel FindAndValidateProfileRecursively(CmsRequestContext request);
    /// <summary>
    /// The layout and view lookups take both the domain and its DNS entity and return a nullable
    /// id.
    /// </summary>
    uint? GetLayout(IDomainEntity domain, IDomainDnsEntity dns);
    uint? GetView(IDomainEntity domain, IDomainDnsEntity dns);
}
