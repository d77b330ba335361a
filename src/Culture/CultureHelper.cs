/*
 * Builds the CultureInfo objects for the supported languages and switches the current culture and
 * UI culture between them. The constructor creates Dutch, British English, German and French
 * cultures and sets a euro currency symbol on some of them. It then resolves the configured
 * default through the indexer, stores it and makes it current. SetCulture, UseCulture and Current
 * all work on that current culture. CultureCache reads the culture table through the ORM and pairs
 * each row with a CultureInfo. LanguageCode and the Indexed extension use that list to map culture
 * names back to AvailableCultures values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;

using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using MimeKit;
using QuaraNo.Common;
using QuaraNo.Cms.Extensions;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Culture
{
    public class CultureHelper
    {
        public readonly CmsSettingsHelper CmsSettingsHelper;
        public CultureHelper(CmsSettingsHelper cmsSettingsHelper)
        {
            CmsSettingsHelper = cmsSettingsHelper;

            // Read first, but resolved only after the four cultures below exist, because the
            // indexer returns those properties.
            var defaultCulture = CmsSettingsHelper.DefaultCulture;

            this.CultureNL = new CultureInfo("nl-NL");
            // Dutch short dates print as two-digit day, two-digit month and four-digit year,
            // separated by dashes.
            this.CultureNL.DateTimeFormat.ShortDatePattern = "dd-MM-yyyy";
            this.CultureNL.NumberFormat.CurrencySymbol = "€";

            this.CultureEN = new CultureInfo("en-GB");
            this.CultureEN.NumberFormat.CurrencySymbol = "€";

            this.CultureDE = new CultureInfo("de-DE");
            this.CultureDE.NumberFormat.CurrencySymbol = "€";

            this.CultureFR = new CultureInfo("fr-FR");
            this.CultureDE.NumberFormat.CurrencySymbol = "€";

            // Stored as DefaultCulture and then made current on the constructing thread.
            DefaultCulture = this[defaultCulture];
            SetCulture(defaultCulture);
        }

        #region culture cache

        /// <summary>
        /// Row projected from the culture table. Id, CultureName and LanguageCode come from the
        /// columns named in the CultureField attributes. Culture has no attribute and is filled in
        /// by CultureCache.
        /// </summary>
        public class CultureModel
        {
            [EntityProjector(AlwaysDictionaryValueCast = true)]
            [CultureField(CultureFieldIndex.Id)]
            public uint? Id { get; set; }


            [CultureField(CultureFieldIndex.Culture)]
            public string CultureName { get; set; }

            public CultureInfo Culture { get; set; }

            [CultureField(CultureFieldIndex.LanguageCode)]
            public AvailableCultures? LanguageCode { get; set; }
        }

        /// <summary>
        /// Cache slot for the culture list, with the culture table's ModifiedOn field as its
        /// dependency.
        /// </summary>
        protected CacheMethodOutput<List<CultureModel>> _CultureCache = new CacheMethodOutput<List<CultureModel>>
        {
            Dependencies = new List<iEntityField> { CultureFields.ModifiedOn }
        };

        #endregion

        public virtual CultureInfo InvariantCulture
        {
            get;
        } = CultureInfo.InvariantCulture;
        public virtual CultureInfo DefaultCulture
        {
            get;
            protected set;
        }
        public virtual CultureInfo CultureNL
        {
            get;
            protected set;
        }
        public virtual CultureInfo CultureEN
        {
            get;
            protected set;
        }
        public virtual CultureInfo CultureDE
        {
            get;
            protected set;
        }
        public virtual CultureInfo CultureFR
        {
            get;
            protected set;
        }
        /// <summary>
        /// Taken from the machine's local time zone id when the instance is constructed.
        /// </summary>
        public virtual string TimeZoneName
        {
            get;
        } = TimeZoneInfo.Local.Id;


        public virtual CultureInfo GetCultureInfo(AvailableCultures culture)
        {
            return this[culture];
        }

        /// <summary>
        /// Resolves the enum through the indexer, so any value other than NL, FR or DE switches to
        /// English.
        /// </summary>
        public virtual CultureInfo SetCulture(AvailableCultures requestedCulture)
        {
            return SetCulture(GetCultureInfo(requestedCulture));
        }

        /// <summary>
        /// Sets the CultureInfo static current and UI cultures and the current thread's pair to the
        /// same object, and returns that object.
        /// </summary>
        public virtual CultureInfo SetCulture(CultureInfo ci)
        {
            var cultureInfo = ci; 

            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = ci;

            return ci;
        }

        /// <summary>
        /// Remembers the culture that is current now and then switches to the requested one. The
        /// returned ActionOnDispose wraps a callback that restores the remembered culture.
        /// </summary>
        public virtual ActionOnDispose UseCulture(AvailableCultures language)
        {
            var currentCulture = Current;
            SetCulture(language);
            return new ActionOnDispose(() => SetCulture(currentCulture));
        }

        /// <summary>
        /// Only NL, FR and DE map to their own cultures; EN and every other value fall to the
        /// British English culture.
        /// </summary>
        public virtual CultureInfo this[AvailableCultures culture]
        {
            get
            {
                switch (culture)
                {
                    case AvailableCultures.NL:
                        return this.CultureNL;
                    case AvailableCultures.FR:
                        return this.CultureFR;
                    case AvailableCultures.DE:
                        return this.CultureDE;
                    default:
                        return this.CultureEN;
                }
            }
        }

        /// <summary>
        /// Get current language code
        /// </summary>
        public virtual AvailableCultures? LanguageCode()
        {
            // Matches the current culture name, such as "nl-NL", case-insensitively against the
            // culture table and returns that row's LanguageCode. If no row matches or the row has
            // no code, it converts the two-letter ISO name, such as "nl", with To. Each call runs
            // a database query through CultureCache.
            var currentCulture = this.Current;
            var culture = CultureCache.FirstOrDefault(i =>
                    i.CultureName.Equals(currentCulture.Name, StringComparison.OrdinalIgnoreCase));
            return culture?.LanguageCode ?? currentCulture.TwoLetterISOLanguageName.To<AvailableCultures?>();
        }

        public virtual CultureInfo Current
        {
            get
            {
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Indexed list of <see cref="CultureModel"/>
        /// </summary>
        public virtual List<CultureModel> CultureCache
        {
            get
            {
                // Indexer wrapped as a delegate for use inside the projection lambda.
                Func<AvailableCultures, CultureInfo> getCulture = culture => this[culture];

                using (var entityHelper = EntityHelper.Create())
                {
                    var projection = EntityProjector<CultureModel>.CreateFromModel();
                    // Adds the fields named by the CultureModel attributes to a query on the
                    // culture table, grouped by those fields.
                    var query = new Query().SetTable(EntityFieldsBase<CultureFields>.Table).AddGroupingAndFields(projection);

                    // Rows with an empty culture name are dropped before a CultureInfo is
                    // attached.
                    return
                      projection.Merge(entityHelper, query)
                      .Where(c => !string.IsNullOrEmpty(c.CultureName))
                      .Select(c =>
                      {
                          // A row with a language code reuses the configured culture from the
                          // indexer, so code NL gets CultureNL with its custom date pattern.
                          c.Culture = c.LanguageCode.HasValue
                          ? getCulture(c.LanguageCode.Value)
                          : null;
                          // Rows without a code get a new CultureInfo built from their name, such
                          // as "fr-BE"; a name .NET does not recognise makes the constructor
                          // throw.
                          if (c.Culture == null)
                              c.Culture = new CultureInfo(c.CultureName);

                          return c;
                      }).ToList();
                }
            }
        }
    }


    /// <summary>
    /// Builds a lookup from each row's lower-cased name and lower-cased language code to that code,
    /// skipping rows without a code. A row "nl-NL" with code NL yields the keys "nl-nl" and "nl".
    /// ToDictionary throws on a repeated key, so two rows sharing a code make the call fail.
    /// </summary>
    public static class CultureCacheExtensions
    {
        public static Dictionary<string, AvailableCultures> Indexed(this List<CultureHelper.CultureModel> cultures)
        {
            return
                cultures
                .Where(c => c.LanguageCode.HasValue)
                .SelectMany(c => {
                    var list = new List<KeyValuePair<string, AvailableCultures>>();
                    list.Add(new KeyValuePair<string, AvailableCultures>(c.CultureName.ToLowerInvariant(), c.LanguageCode.Value));
                    list.Add(new KeyValuePair<string, AvailableCultures>(c.LanguageCode.ToString().ToLowerInvariant(), c.LanguageCode.Value));
                    return list;
                })
                .ToDictionary(k => k.Key, v => v.Value);
        }
    }
}
