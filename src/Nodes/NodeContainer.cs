/*
 * Holds site nodes loaded with Fill and answers lookups by id, label, url or root node. The label,
 * url and root lookups each have an overload that takes a domain.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes;


public interface NodeContainer
{
    SiteNode NodeById(uint id);
    /// <summary>
    /// Returns a list because a url can map to several nodes, as the list values of GetNodesByUrl
    /// also show.
    /// </summary>
    List<SiteNode> FindByUrl(string url);
    List<SiteNode> FindByUrl(IDomainEntity domain, string url);
    Dictionary<string, List<SiteNode>> GetNodesByUrl();
    SiteNode NodeByLabel(string label);
    SiteNode NodeByLabel(IDomainEntity domain, string label);
    SiteNode GetRootNode(SiteNode node);
    SiteNode FindFirstRootNode(SiteNode node, eNodeContentType type);
    List<NodeModel> CreateNodeModelList();
    int Count { get; }
    void Fill(List<SiteNode> node);
    List<SiteNode> GetRootNodes();
    List<SiteNode> GetRootNodes(IDomainEntity domain);
    List<SiteNode> GetNodes();
}
