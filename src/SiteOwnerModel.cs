/*
 * Holds the site owner's company, contact, address, social profile, payment, site verification and
 * tracking settings. Data annotation attributes cap lengths and check formats when the model is
 * validated.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Common.Geocode;
using QuaraNo.Cms.Models;

namespace QuaraNo.Cms
{
    #region SiteOwner model

    public class SiteOwnerModel
    {
        [MaxLength(150)]
        public string CompanyName { get; set; }

        [MaxLength(150)]
        public string AlternateName { get; set; }


        [MaxLength(150)]
        public string Description { get; set; }

        [MaxLength(150)]
        public string Address { get; set; }

        [MaxLength(15)]
        public string ZipCode { get; set; }

        [MaxLength(150)]
        public string City { get; set; }

        /// <summary>
        /// Structured postal address kept alongside the flat Address, ZipCode and City fields. The
        /// two sets are independent, and nothing here fills one from the other.
        /// </summary>
        public AddressModel PostalAddress { get; set; }

        /// <summary>
        /// Phone and fax are capped at 15 characters, so numbers written with spaces or separators
        /// can exceed the limit.
        /// </summary>
        [MaxLength(15)]
        [PhoneNumber]
        public string PhoneNumber { get; set; }

        [MaxLength(15)]
        [PhoneNumber]
        public string FaxNumber { get; set; }

        [EmailAddress]
        [MaxLength(160)]
        public string Email { get; set; }

        [Url]
        [MaxLength(150)]
        public string Website { get; set; }

        [Url]
        [MaxLength(150)]
        public string Twitter { get; set; }

        public string FacebookAppId { get; set; }

        [Url]
        [MaxLength(150)]
        public string Facebook { get; set; }

        [Url]
        [MaxLength(150)]
        public string Instagram { get; set; }

        [MaxLength(150)]
        public string FacebookPixelId { get; set; }

        [Url]
        [MaxLength(150)]
        public string LinkedIn { get; set; }
        [Url]
        [MaxLength(150)]
        public string GooglePlus { get; set; }

        [Url]
        [MaxLength(150)]
        public string YouTube { get; set; }

        [Url]
        [MaxLength(150)]
        public string Pinterest { get; set; }

        /// <summary>
        /// Two validators apply independently: the length cap and the IBAN attribute.
        /// </summary>
        [MaxLength(25)]
        [IBAN]
        public string Iban { get; set; }

        [MaxLength(50)]
        public string VatNr { get; set; }

        [MaxLength(50)]
        public string ChamberOfCommerce { get; set; }

        [MaxLength(100)]
        public string DefaultSiteIconPath { get; set; }

        [MaxLength(100)]
        public string FaviconPath { get; set; }

        /// <summary>
        /// Office coordinates carry a RequiresItems(0, 1) constraint. The other lists carry no
        /// validation attribute.
        /// </summary>
        [RequiresItems(0, 1)]
        public List<Coordinate> Office { get; set; }
        /// <summary>
        /// Verification, analytics and tag manager values are lists, so several IDs can be
        /// configured per site.
        /// </summary>
        public List<string> GoogleSiteVerification { get; set; }

        /// <summary>
        /// Nullable, so an unset value can be told apart from an explicit false.
        /// </summary>
        public bool? GAAllowRenderAnonymous { get; set; }

        public List<string> GoogleAnalyticsIDs { get; set; }

        public List<string> GoogleTagManager { get; set; }

        [MaxLength(50)]
        public string GoogleMapsApi { get; set; }

        [Url]
        [MaxLength(150)]
        public string GooglePlusPublisherUrl { get; set; }

        public List<string> BingSiteAuth { get; set; }

        public List<string> MetaTags { get; set; }

        /// <summary>
        /// These string settings, like FacebookAppId, have no length or format attributes, so any
        /// value passes model validation.
        /// </summary>
        public string SearchAction { get; set; }

        public string OpenSearch { get; set; }

        public string PDomainVerification { get; set; }

        public string AlexaVerifyId { get; set; }

        public string NortonSafewebSiteVerification { get; set; }
        public string ManifestJson { get; set; }

        /// <summary>
        /// Nested type for PostalAddress. Its fields carry no validation attributes.
        /// </summary>
        public class AddressModel
        {
            public string Address { get; set; }

            public string ZipCode { get; set; }

            public string City { get; set; }
        }
    }

    #endregion
}
