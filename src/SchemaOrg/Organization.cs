/*
 * Data-contract models for schema.org organization markup. Organization extends Address with url,
 * logo, image and an optional aggregate rating. AggregationRating holds rating value, review count
 * and best rating. PostalAddress holds locality, region, postal code and street. Each model sets a
 * default @type value.
 */
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg
{
    [DataContract]
    public class Organization : Address, StructuredMarkup
    {
        [DataMember(Name = "url")]
        public string Url { get; set; }

        [DataMember(Name = "logo")]
        public string Logo { get; set; }

        [DataMember(Name = "image")]
        public string Image { get; set; }

        [DataMember(Name = "aggregateRating")]
        public AggregationRating? AggregationRating { get; set; }

        [DataMember(Name = "@type")]
        public override string Type { get; set; } = "Organization";
    }

    [DataContract]
    public class AggregationRating : StructuredMarkup
    {
        [DataMember(Name = "ratingValue")]
        public float? RatingValue { get; set; }

        [DataMember(Name = "reviewCount")]
        public int? ReviewCount { get; set; }

        [DataMember(Name = "bestRating")]
        public float? BestRating { get; set; }

        [DataMember(Name = "@type")]
        public string Type { get; set; } = "AggregateRating";
    }

    /// <summary>
    /// Obsolete with error set to true, so any use of this spelling fails to compile rather than
    /// only warning.
    /// </summary>
    [System.Obsolete("Replace with Organization", true)]
    [DataContract]
    public class Organisation : Organization
    {
    }

    [DataContract]
    public class PostalAddress : StructuredMarkup
    {
        [DataMember(Name = "addressLocality")]
        public string AddressLocality { get; set; }

        [DataMember(Name = "addressRegion")]
        public string AddressRegion { get; set; }

        [DataMember(Name = "postalCode")]
        public string PostalCode { get; set; }

        [DataMember(Name = "streetAddress")]
        public string StreetAddress { get; set; }

        [DataMember(Name = "@type")]
        public virtual string Type { get; set; } = "PostalAddress";
    }
}
