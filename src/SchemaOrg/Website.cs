/*
 * Data-contract model for a website node with name, alternate name, publisher, URL, an optional
 * search action and sameAs list. Both @context and @type have defaults, so a serialized instance
 * carries its own JSON-LD context.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg
{
    [DataContract]
    public class Website : StructuredMarkup
    {
        [ DataMember( Name = "name" ) ]
        public string Name { get; set; }

        [ DataMember( Name = "alternateName" ) ]
        public string AlternateName { get; set; }

        [DataMember(Name = "publisher")]
        public string Publisher { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }

        [DataMember(Name = "potentialAction")]
        public SearchPotentialAction? PotentialAction { get; set; }

        /// <summary>
        /// A list, so several sameAs values serialize as an array, unlike the single string in
        /// ProviderStructuredDataModel.
        /// </summary>
        [DataMember(Name = "sameAs")]
        public List<string>? SameAs { get; set; }

        [DataMember(Name = "@context")]
        public string Context { get; set; } = "http://schema.org";

        [DataMember(Name = "@type")]
        public string Type { get; set; } = "Website";
    }
}
