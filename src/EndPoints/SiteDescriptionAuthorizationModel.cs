/*
 * Maps each domain ID to its list of authorization IDs. The map starts empty.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms.EndPoints
{
    public class SiteDescriptionAuthorizationModel
    {
        public Dictionary<uint, List<uint>> AuthorizationPerDomain { get; set; } = new Dictionary<uint, List<uint>>();
    }
}
