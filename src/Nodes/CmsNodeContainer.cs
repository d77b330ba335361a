/*
 * Holds the site's node tree in memory. Fill takes a flat list of nodes and links each one to its
 * parent by PkId. It splits each parent's sub-nodes into alternate-language pages and ordinary
 * children, and builds lookups by id and by lower-cased label plus the list of root nodes. The
 * lookup, URL search, root-finding and domain-filtering methods read these structures, so they
 * reflect the last Fill. The Node models region turns the tree into NodeModel objects, starting at
 * the roots and recursing through children, and records the target of each reference node.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Nodes
{
    public class CmsNodeContainer : NodeContainer
    {
        public virtual List<SiteNode> Nodes { get; private set; }
        public virtual List<SiteNode> RootNodes { get; private set; }
        public virtual Dictionary<uint,SiteNode> NodesById { get; private set; }
        /// <summary>
        /// Keys are labels lower-cased with the invariant culture. Each list holds the nodes with
        /// that label in Fill order, so several nodes can share a label.
        /// </summary>
        public virtual Dictionary<string,List<SiteNode>> NodesByLabel { get; private set; }

        public CmsNodeContainer()
        {
            Nodes = new List<SiteNode>();
            RootNodes = new List<SiteNode>();
            NodesById = new();
            NodesByLabel = new();
        }

        /// <summary>
        /// Fill node container from query
        /// </summary>
        /// <param name="nodes"></param>
        public virtual void Fill(List<SiteNode> nodes)
        {
            Nodes.Clear();
            NodesByLabel.Clear();
            RootNodes.Clear();
            // The id table is built from the whole list before the loop, so a child finds its
            // parent whatever their order in the input. ToDictionary throws on a duplicate Id, and
            // Id.Value throws when an Id is missing.
            NodesById = nodes.ToDictionary(n => n.Id.Value, n => n);

            SiteNode node;
            List<SiteNode> nodeByLabel;

            foreach (SiteNode n in nodes)
            {
                Nodes.Add(n);

                if (n.PkId.HasValue)
                { 
                    // A PkId that matches no node leaves the node unlinked. Because it still has a
                    // PkId it is not added to RootNodes either, so only Nodes and the id and label
                    // tables hold it.
                    if (NodesById.TryGetValue(n.PkId.Value, out node))
                    {
                        n.Parent = node;

                        // Alternate-language pages go to the parent's Alternate list instead of
                        // Children, so walks over Children skip them.
                        if (n.ContentType == eNodeContentType.CmsPageAlternate)
                            (node.Alternate ??= new()).Add(n);
                        else
                            (node.Children ??= new()).Add(n);
                    }
                }

                // Nodes by label adding
                string labelLower = n.Label?.ToLowerInvariant();
                // Nodes with a null or empty label are not indexed by label.
                if (!string.IsNullOrEmpty(labelLower))
                {
                    if (!NodesByLabel.TryGetValue(labelLower, out nodeByLabel))
                        NodesByLabel.Add(labelLower, nodeByLabel = new());

                    nodeByLabel.Add(n);
                }

                if (!n.PkId.HasValue)
                    RootNodes.Add(n);
            }
        }

        /// <summary>
        /// Get total nodes count
        /// </summary>
        public virtual int Count
        {
            get
            {
                return Nodes.Count;
            }
        }

        /// <summary>
        /// Get node by ID
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Node</returns>
        public virtual SiteNode NodeById(uint id)
        {
            // Returns null for an unknown id instead of throwing.
            if (!NodesById.ContainsKey(id))
                return null;

            return NodesById[id];
        }

        /// <summary>
        /// Find node by URL
        /// </summary>
        /// <param name="url">Url</param>
        /// <returns>List with nodes that matches the url</returns>
        public virtual List<SiteNode> FindByUrl(string url)
        {
            // Compares the whole URL ignoring case. Several nodes can match, and the list is empty
            // when none do.
            return Nodes.Where(n => string.Equals(n.Url, url, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Find node by URL and domain
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public virtual List<SiteNode> FindByUrl(IDomainEntity domain, string url)
        {
            // Uses the same URL match as above, keeping only nodes that IsValidForDomain accepts
            // for the domain.
            return Nodes.Where(n => string.Equals(n.Url, url, StringComparison.InvariantCultureIgnoreCase) && n.IsValidForDomain(domain)).ToList();
        }

        /// <summary>
        /// Get nodes by URL
        /// </summary>
        /// <returns>List with nodes</returns>
        public virtual Dictionary<string, List<SiteNode>> GetNodesByUrl()
        {
            // Groups by exact, case-sensitive URL, unlike the FindByUrl methods. Nodes with a null
            // or empty URL are left out.
            return Nodes.Where(n => !string.IsNullOrEmpty(n.Url)).GroupBy(g => g.Url).ToDictionary(k => k.Key, g => g.ToList());
        }

        /// <summary>
        /// Get node by label
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        public virtual SiteNode NodeByLabel(IDomainEntity domain, string label)
        {
            // A null or empty label throws instead of returning null.
            if (string.IsNullOrEmpty(label))
                throw new NullReferenceException("No label provided for search");

            // Scans every key with a case-insensitive compare rather than doing a dictionary
            // lookup. Because keys are stored lower-cased, at most one entry matches. When none
            // matches, FirstOrDefault yields a default pair whose Value is null.
            List<SiteNode> nodesByLabel = NodesByLabel.FirstOrDefault(l => string.Equals(l.Key, label, StringComparison.InvariantCultureIgnoreCase)).Value;

            if(nodesByLabel == null)
                return null;

            // Returns the first node with that label, in Fill order, that is valid for the domain,
            // or null.
            return nodesByLabel.FirstOrDefault(n => n.IsValidForDomain(domain));
        }

        /// <summary>
        /// Get first node by label. 
        /// When you want the specidief node for a domain, you need to use the <c>NodeByLabel(IDomainEntity, string)</c> method
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public virtual SiteNode NodeByLabel(string label)
        {
            if (string.IsNullOrEmpty(label))
                throw new Exception("No label provided for search");

            // Takes the first node, in Fill order, under the matching label regardless of domain.
            // Returns null when the label is unknown.
            return NodesByLabel.Where(l => string.Equals(l.Key, label, StringComparison.InvariantCultureIgnoreCase)).Select( l => l.Value.FirstOrDefault()).FirstOrDefault();
        }

        /// <summary>
        /// Get root node by node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public virtual SiteNode GetRootNode(SiteNode node)
        {
            if (node == null)
                return null;

            // Each ancestor visited is recorded. Meeting one again means the Parent chain is a
            // cycle, and an exception is thrown instead of looping forever.
            HashSet<SiteNode> nodeLoopDetection = new HashSet<SiteNode>();

            while (node.Parent != null)
            {
                node = node.Parent;

                if (nodeLoopDetection.Contains(node))
                    throw new Exception("Loop detected");

                nodeLoopDetection.Add(node);
            }

            // Returns the topmost ancestor, or the node itself when it has no parent.
            return node;
        }

        /// <summary>
        /// Get nodes
        /// </summary>
        /// <returns></returns>
        public virtual List<SiteNode> GetNodes()
        {
            // Returns a copy so callers can change the list without altering the container's own.
            // The nodes themselves are shared.
            return new List<SiteNode>(Nodes);
        }

        /// <summary>
        /// Get root nodes
        /// </summary>
        /// <returns></returns>
        public virtual List<SiteNode> GetRootNodes()
        {
            return new List<SiteNode>(RootNodes);
        }

        /// <summary>
        /// Get nodes by provide of a domainentity
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public virtual List<SiteNode> GetRootNodes(IDomainEntity domain)
        {
            // Keeps the order of RootNodes, filtered by IsValidForDomain.
            List<SiteNode> content = new();

            foreach (SiteNode node in RootNodes)
                if (node.IsValidForDomain(domain))
                    content.Add(node);

            return content;
        }

        /// <summary>
        /// Find first parent root nodes
        /// </summary>
        /// <param name="node"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public virtual SiteNode FindFirstRootNode(SiteNode node, eNodeContentType type)
        {
            if (node == null)
                return null;

            // Builds the chain from the topmost ancestor down to the node itself, so the search
            // below returns the highest node of the type. For example, with a List root over
            // CmsPage A over CmsPage B, searching from B for CmsPage returns A.
            List<SiteNode> nodesToCheck = new List<SiteNode>();
            nodesToCheck.Add(node);

            SiteNode parent = node;
            while ((parent = parent.Parent) != null)
            {
                // A repeated node means the Parent chain loops, so an exception stops the walk.
                if (nodesToCheck.Contains(parent))
                    throw new Exception("Sitenode parents seems to loop");

                nodesToCheck.Insert(0, parent);
            }

            foreach (SiteNode n in nodesToCheck)
                if (n.ContentType == type)
                    return n;

            // Returns null when no node on the chain, including the node itself, has the content
            // type.
            return null;
        }


        #region Node models
        /// <summary>
        /// Update node reference in model
        /// </summary>
        /// <param name="container"></param>
        /// <param name="node"></param>
        /// <param name="model"></param>
        public virtual void UpdateReferenceNode(CmsNodeContainer container, SiteNode node, NodeModel model)
        {
            // Only a NodeReference that is a DynamicNode with a target id adds an entry. A target
            // id missing from the container is skipped without error.
            if (node.ContentType == eNodeContentType.NodeReference)
                if (node is DynamicNode dynNode)
                {
                    if (dynNode.FkNodeReference.HasValue)
                    {
                        SiteNode referenceNode = container.NodeById(dynNode.FkNodeReference.Value);

                        // The description falls back from Label to TitleMenu to Title to the Id as
                        // text, taking the first that is not null.
                        if (referenceNode != null)
                            (model.ReferenceNode ??= new()).Add(new NodeReferenceModel() { Id = referenceNode.Id, Description = referenceNode.Label ?? referenceNode.TitleMenu ?? referenceNode.Title ?? referenceNode.Id.ToString() });
                    }
                }
        }

        /// <summary>
        /// Create node model
        /// </summary>
        /// <param name="container"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public virtual NodeModel CreateNodeModel(CmsNodeContainer container, SiteNode node)
        {
            // Copies scalar fields only. Children are filled below, and Alternate nodes are not
            // carried into the model.
            NodeModel model = new NodeModel()
            {
                Id = node.Id,
                PkId = node.PkId,
                Prio = node.Prio,
                TitleMenu = node.TitleMenu,
                Title = node.Title,
                Label = node.Label,
                ClassID = node.ClassID,
                ContentType = node.ContentType,
                State = node.State
            };

            // The reference is resolved against the container passed in, and that container is
            // also handed down the recursion.
            if (node.ContentType == eNodeContentType.NodeReference)
                container.UpdateReferenceNode(container, node, model);

            // Recurses depth-first through Children. For a node without children, model.Children
            // stays null rather than becoming an empty list.
            if (node.Children != null && node.Children.Count > 0)
            {
                foreach (SiteNode childNode in node.Children)
                {
                    (model.Children ??= new()).Add(CreateNodeModel(container, childNode));
                }
            }

            return model;
        }

        /// <summary>
        /// Create node model list
        /// </summary>
        /// <returns></returns>
        public virtual List<NodeModel> CreateNodeModelList()
        {
            // Builds one model tree per root node, in RootNodes order. Nodes not reachable from a
            // root, such as those with an unmatched PkId, do not appear.
            List<NodeModel> nodelist = new List<NodeModel>();

            foreach (SiteNode node in RootNodes)
            {
                nodelist.Add(CreateNodeModel(this, node));
            }

            return nodelist;
        }
        #endregion
    }
}
