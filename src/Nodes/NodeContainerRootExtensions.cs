/*
 * Helpers over a NodeContainer and profile lists: one walks a node up to its root by parent id and
 * reports a domain from the root's profiles, and the others collect the distinct domain ids that a
 * list of profiles names.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaraNo.Cms.Nodes
{
    public static class NodeContainerRootExtensions
    {
        /// <summary>
        /// Each step looks the parent up in the container by id rather than following the Parent
        /// reference. Returns null for an unknown id or for a root without profiles, and otherwise
        /// one domain id of the root.
        /// </summary>
        public static uint? FindSingleRootDomain(this NodeContainer container, uint pkId)
        {
            SiteNode? node = container.NodeById(pkId);

            if (node == null)
            {
                return null;
            }
            else if (node.Parent?.Id != null)
            {
                return FindSingleRootDomain(container, node.Parent.Id.Value);
            }
            else if (!node.Profiles.IsEmpty() == true)
            {
                return GetProfileDomains(node.Profiles).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The HashSet drops repeated ids and profiles with no domain; the list order follows the
        /// set's enumeration.
        /// </summary>
        public static List<uint> GetProfileDomains(this List<NodeProfileModel> profiles)
        {
            HashSet<uint> found = new HashSet<uint>();
            
            if (!profiles.IsEmpty())
            {
                foreach (var profile in profiles)
                {
                    if (profile.FkDomain.HasValue)
                    {
                        found.Add(profile.FkDomain.Value);
                    }
                }
            }

            return found.ToList();
        }
        /// <summary>
        /// Same as the overload above, for profile entities instead of models.
        /// </summary>
        public static List<uint> GetProfileDomains(this List<QuaraNo.Cms.Entities.NodeProfileEntity> profiles)
        {
            HashSet<uint> found = new HashSet<uint>();
            
            if (!profiles.IsEmpty())
            {
                foreach (var profile in profiles)
                {
                    if (profile.FkDomain.HasValue)
                    {
                        found.Add(profile.FkDomain.Value);
                    }
                }
            }

            return found.ToList();
        }
    }
}
