/*
 * Data-contract models for a schema.org SearchAction. SearchPotentialAction carries the target and
 * a QueryInput. QueryInput's defaults describe a required value named search_term_string, at most
 * 100 characters long.
 */
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg
{
    [DataContract]
    public class SearchPotentialAction : StructuredMarkup
    {
        [DataMember(Name = "target")]
        public string Target { get; set; }

        /// <summary>
        /// Serialized under the hyphenated key query-input.
        /// </summary>
        [DataMember(Name = "query-input")]
        public QueryInput QueryInput { get; set; }

        /// <summary>
        /// IgnoreDataMember keeps this value out of the serialized output.
        /// </summary>
        [IgnoreDataMember]
        public string RelativePath { get; set; }

        [DataMember(Name = "@type")]
        public string Type { get; set; } = "SearchAction";
    }

    [DataContract]
    public class QueryInput : StructuredMarkup
    {
        [DataMember(Name = "@type")]
        public string Type { get; set; } = "PropertyValueSpecification";

        [DataMember(Name = "valueRequired")]
        public bool ValueRequired { get; set; } = true;

        [DataMember(Name = "valueMaxlength")]
        public int ValueMaxlength { get; set; } = 100;

        [DataMember(Name = "valueName")]
        public string ValueName { get; set; } = "search_term_string";
    }
}
