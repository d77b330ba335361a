/*
 * Data-contract model for a schema.org Offer with price, currency, availability and URL. Its @type
 * member defaults to "Offer".
 */
using System.Runtime.Serialization;

namespace QuaraNo.Cms.SchemaOrg
{
    [ DataContract ]
    public class OfferModel : StructuredMarkup
    {
        [ DataMember( Name = "price" ) ]
        public float? Price { get; set; }

        [ DataMember( Name = "priceCurrency" ) ]
        public string? Currency { get; set; }

        [ DataMember( Name = "availability" ) ]
        public ItemAvailability? Availability { get; set; }

        [ DataMember( Name = "url" ) ]
        public string? Url { get; set; }

        [ DataMember( Name = "@type" ) ]
        public string Type { get; set; } = "Offer";
    }
}
