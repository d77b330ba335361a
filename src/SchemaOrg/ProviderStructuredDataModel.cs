/*
 * Data-contract model naming an organization, with a single sameAs string and @type defaulting to
 * "Organization".
 */
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg
{
    [DataContract]
    public class ProviderStructuredDataModel : StructuredMarkup
    {
        [ DataMember( Name = "name" ) ]
        public string Name { get; set; }

        [ DataMember( Name = "sameAs" ) ]
        public string SameAs { get; set; }

        [ DataMember( Name = "@type" ) ]
        public string Type { get; set; } = "Organization";
    }
}
