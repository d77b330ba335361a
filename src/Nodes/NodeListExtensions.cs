namespace QuaraNo.Cms.Nodes
{
    public static class NodeListExtensions
    {
        /// <summary>
        /// Find nodes in list by id
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static SiteNode FindNodeById(this List<SiteNode> nodes, uint id)
        {
            // Linear search over the top level only. Children are not searched.
            foreach (SiteNode node in nodes)
            {
                if (node.Id == id)
                    return node;
            }

            return null;
        }

        public static List<uint> FindAllDomains(this SiteNode node)
        {
            // Duplicate domain ids are removed, and the result is empty, never null, when no
            // ancestor has a domain.
            return (FindAllDomainsRecursively(node) ?? new List<uint>()).Distinct().ToList();
        }

        private static List<uint> FindAllDomainsRecursively(SiteNode node)
        {
            if (node == null)
                return null;

            List<NodeProfileModel> profiles = node.Profiles;

            // The nearest node with at least one profile that has a domain wins, and its ancestors
            // are not looked at.
            if (profiles != null && !profiles.IsEmpty())
            {
                if (profiles.Any(p => p.FkDomain.HasValue))
                {
                    List<uint> list = profiles?.Where(n => n.FkDomain.HasValue).Select(n => n.FkDomain.Value).ToList();

                    // No domain is set but also no other domains are assigned to this node
                    if (!list.IsEmpty() && profiles.All(p => !p.FkDomain.HasValue))
                        return new List<uint>() { 0 }.AddNotNull(list);

                    // Add one or multiple domains
                    if (!list.IsEmpty())
                        return new List<uint>().AddNotNull(list);
                }
            }

            // This node's profiles name no domain, so the search moves up to the parent.
            return FindAllDomainsRecursively(node.Parent);
        }
    }
}
