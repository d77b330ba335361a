using QuaraNo.Cms.Entities;
using QuaraNo.Common.Caching;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Iso3166
{
    /// <summary>
    /// Countries uses a bit more memory and computation, cached for speed.
    /// </summary>
    public class Iso3166CacheHelper : ICacheControl
    {
        /// <summary>
        /// The singleton instance of the Iso3166CacheHelper.
        /// </summary>
        public static Iso3166CacheHelper Instance;

        /// <summary>
        /// Sets to update container
        /// </summary>
        public void ForceUpdate()
        {
            // The next read of Cache rebuilds the country lists.
            _cacheCountries.ForceUpdate();
        }

        /// <summary>
        /// Class to containt the cache
        /// </summary>
        public class CacheModel {
            /// <summary>
            /// Gets or sets the current.
            /// </summary>
            /// <value>
            /// List&lt;CountryModel&gt;.
            /// </value>
            public List<Iso3166Model> Current { get; set; } = null!;

            /// <summary>
            /// Gets or sets the current active.
            /// </summary>
            /// <value>
            /// List&lt;CountryModel&gt;.
            /// </value>
            public List<Iso3166Model> CurrentActive { get; set; } = null!;

            /// <summary>
            /// Gets or sets the nederland.
            /// </summary>
            /// <value>
            /// The nederland.
            /// </value>
            public Iso3166Model Nederland { get; set; } = null!;
        }

        /// <summary>
        /// output container for countries
        /// </summary>
        protected CacheMethodOutput<CacheModel> _cacheCountries = new CacheMethodOutput<CacheModel>() { Dependencies = new List<Orm.Entities.iEntityField>() { Iso3166Fields.DateModified } };
        /// <summary>
        /// Gets all cached items.
        /// </summary>
        /// <value>
        /// The cache.
        /// </value>
        protected virtual CacheModel Cache
        {
            get
            {
                // The cached value depends on Iso3166Fields.DateModified, and the builder runs
                // only when the cache has no valid value.
                return _cacheCountries.GetObject(() =>
                {
                    using (EntityHelper entityHelper = EntityHelper.Create())
                    {
                        // Sorting uses the Latin transliteration of the name, so accented names
                        // sort among their plain-letter equivalents.
                        List<Iso3166Model> result = entityHelper.FetchProjection(EntityProjectorMapping<Iso3166Model>.CreateFromModel(), new Query().SetTable(Iso3166Fields.Table))
                        .OrderBy(new Func<Iso3166Model, string>(c => c.Name.UnicodeToLatin())).ToList();
                        return new CacheModel()
                        {
                            Current = result,
                            CurrentActive = result.Where(c => !c.Inactive).ToList(),
                            Nederland = result.FirstOrDefault(c => string.Equals(c.CC2, "NL", StringComparison.OrdinalIgnoreCase))
                        };
                    }
                });
            }
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>
        /// List&lt;CountryModel&gt;.
        /// </value>
        public virtual List<Iso3166Model> Current
        {
            get
            {
                return Cache.Current;
            }
        }

        /// <summary>
        /// Gets the current active.
        /// </summary>
        /// <value>
        /// List&lt;CountryModel&gt;.
        /// </value>
        public virtual List<Iso3166Model> CurrentActive
        {
            get
            {
                return Cache.CurrentActive;
            }
        }

        /// <summary>
        /// Gets the nederland.
        /// </summary>
        /// <value>
        /// The nederland.
        /// </value>
        public virtual Iso3166Model Nederland
        {
            get
            {
                return Cache.Nederland;
            }
        }

        /// <summary>
        /// Finds the by id.
        /// </summary>
        /// <param name="fkIso3166">The fk iso3166.</param>
        /// <returns><see cref="Iso3166Model"/></returns>
        public virtual Iso3166Model? FindById(uint fkIso3166)
        {
            // Linear search over all countries, inactive ones included; returns null when the id
            // is not found.
            return Current.FirstOrDefault(m => m.Id == fkIso3166);
        }
    }
}
