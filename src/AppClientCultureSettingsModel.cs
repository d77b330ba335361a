/*
 * Builds a snapshot of a culture's language, date and time patterns, currency number format and
 * time zone name for a client. The constructor takes the request's domain culture, or the default
 * one, from the request context and fills every property through SetCultureInformation. The
 * context and helper fields are marked IgnoreDataMember so they stay out of the serialized output.
 */
using Newtonsoft.Json;
using System.Globalization;
using System.Runtime.Serialization;
using QuaraNo.Cms;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms
{
    public class AppClientCultureSettingsModel
    {
        [IgnoreDataMember]
        public readonly CmsRequestContext RequestContext;

        [IgnoreDataMember]
        public readonly CultureHelper CultureHelper;
        /// <summary>
        /// CultureHelper must be assigned before SetCultureInformation runs, because that method
        /// reads its TimeZoneName. Since the method is virtual, an override runs here before any
        /// derived constructor body.
        /// </summary>
        public AppClientCultureSettingsModel(CmsRequestContext requestContext, CultureHelper cultureHelper)
        {
            RequestContext = requestContext;
            CultureHelper = cultureHelper;

            var requestDomainCulture = requestContext.GetRequestDomainOrDefaultCulture();
            SetCultureInformation(requestDomainCulture);
        }

        /// <summary>
        /// Overwrites every culture-dependent property from ci and can be called again to switch
        /// culture. Timezone still comes from CultureHelper, not from ci.
        /// </summary>
        public virtual void SetCultureInformation(CultureInfo ci)
        {
            this.lang = ci.TwoLetterISOLanguageName;
            this.datetimeFormat = ci.DateTimeMomentFormat();
            this.dateFormat = ci.DateMomentFormat();
            this.timeFormat = ci.TimeMomentFormat();
            // The digit count is sent as text, and only the first group size is kept: {3} gives 3,
            // and {3, 2} also gives 3.
            this.currencyFormat = new AppClientCurrencyFormatModel()
            {
                CurrencyDecimalSeparator = ci.NumberFormat.CurrencyDecimalSeparator,
                CurrencyGroupSeparator = ci.NumberFormat.CurrencyGroupSeparator,
                CurrencyDecimalDigits = ci.NumberFormat.CurrencyDecimalDigits.ToString(),
                CurrencySymbol = ci.NumberFormat.CurrencySymbol,
                CurrencyGroupSizes = ci.NumberFormat.CurrencyGroupSizes[0]
            };
            this.Timezone = CultureHelper.TimeZoneName;
        }

        public virtual string lang { get; set; }

        public virtual string dateFormat { get; set; }

        public virtual string datetimeFormat { get; set; }

        public virtual string timeFormat { get; set; }
        public virtual string Timezone { get; set; }

        public virtual AppClientCurrencyFormatModel currencyFormat { get; set; }

        public class AppClientCurrencyFormatModel
        {
            /// <summary>
            /// These are serialized under one- or two-letter keys, so client code must read d, s,
            /// n, c and gs.
            /// </summary>
            [JsonProperty("d")]
            public string CurrencyDecimalSeparator { get; set; }

            [JsonProperty("s")]
            public string CurrencyGroupSeparator { get; set; }

            [JsonProperty("n")]
            public string CurrencyDecimalDigits { get; set; }

            [JsonProperty("c")]
            public string CurrencySymbol { get; set; }

            [JsonProperty("gs")]
            public int CurrencyGroupSizes { get; set; }
        }
    }
}
