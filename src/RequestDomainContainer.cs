/*
 * Keeps one DomainModel per domain id, built on demand from the shared domain entity collection
 * and held in a concurrent dictionary. The constructor subscribes ClearCache to the collection's
 * OnUpdate event, so any update to the entities empties the dictionary and the next GetDomain call
 * rebuilds the model from fresh data. DomainModel wraps an entity, forwards every IDomainEntity
 * member to it, and parses the site owner JSON once when it is built.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Caching;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms
{
    /// <summary>
    /// Agregates some domain properties for perfomane issues
    /// </summary>
    public class RequestDomainContainer : ICacheControl
    {
        /// <summary>
        /// Keyed by domain id; GetDomain is the only place that adds entries, and ClearCache or
        /// ForceUpdate remove them all at once.
        /// </summary>
        private ConcurrentDictionary<uint, DomainModel> CacheDomain { get; } = new ConcurrentDictionary<uint, DomainModel>();

        public readonly EntityCollectionCache<DomainEntity> DomainEntityCache;

        public RequestDomainContainer(EntityCollectionCache<DomainEntity> domainCache)
        {
            this.DomainEntityCache = domainCache;
            domainCache.OnUpdate += this.ClearCache;
        }

        public virtual void ForceUpdate()
        {
            this.CacheDomain.Clear();
        }

        public virtual void ClearCache()
        {
            this.CacheDomain.Clear();
        }

        /// <summary>
        /// Gets a model with fk as parameter
        /// - if it is not if the model it will be created.
        /// </summary>
        /// <param name="fkDomain">The fk domain.</param>
        /// <returns>DomainModel.</returns>
        public virtual DomainModel GetDomain(uint fkDomain)
        {
            DomainModel cached = null;
            if (!this.CacheDomain.TryGetValue(fkDomain, out cached))
            {
                // On a miss, the entity collection is searched linearly by id.
                var domain = this.DomainEntityCache.Collection.FirstOrDefault(d => d.Id == fkDomain);
                // When the lookup fails the Exists check, null is returned and nothing is cached,
                // so a later call finds the domain once the collection contains it.
                if (!domain.Exists())
                {
                    return null;
                }

                cached = new DomainModel(domain);
                // If another thread stored a model for the same id in the meantime, the update
                // delegate overwrites it with this one. Each caller still returns the model it
                // built itself, because the result of AddOrUpdate is not used.
                this.CacheDomain.AddOrUpdate(
                    fkDomain,
                    cached,
                    (fkDomainRequested, previous) =>
                    {
                        return cached;
                    });
            }

            return cached;
        }


        public class DomainModel : IDomainEntity
        {
            public DomainModel(IDomainEntity domain)
            {
                this.Domain = domain;
                // The JSON is parsed once here, so SiteOwner reflects it as it was at
                // construction, while SiteOwnerJson below reads the entity live. Null or empty
                // JSON gives a null SiteOwner, and malformed JSON throws out of the constructor
                // and out of GetDomain.
                this.SiteOwner = !string.IsNullOrEmpty(domain.SiteOwnerJson) ? JsonConvert.DeserializeObject<SiteOwnerModel>(domain.SiteOwnerJson) : null;
            }

            public IDomainEntity Domain { get; private set; }

            public SiteOwnerModel SiteOwner { get; private set; }

            public uint Id => this.Domain.Id;

            public uint? PkId => this.Domain.PkId;

            public string Description => this.Domain.Description;

            public string SiteTitle => this.Domain.SiteTitle;

            public uint? FkAuthorization => this.Domain.FkAuthorization;

            public bool ForcePrimaryDns => this.Domain.ForcePrimaryDns;

            public uint? FkCulture => this.Domain.FkCulture;

            public uint? FkDefaultDns => this.Domain.FkDefaultDns;

            public uint? FkNodeDefault => this.Domain.FkNodeDefault;

            public uint? FkLayoutDefault => this.Domain.FkLayoutDefault;

            public uint? FkPortalLayout => this.Domain.FkPortalLayout;

            public uint? FkPortalAction => this.Domain.FkPortalAction;

            public uint? FkDefaultSmtp => this.Domain.FkDefaultSmtp;

            public string Name => this.Domain.Name;

            public DomainRole? Role => this.Domain.Role;

            public string Redirect => this.Domain.Redirect;

            public DomainProtocols? Protocols => this.Domain.Protocols;

            public string ColorTheme => this.Domain.ColorTheme;

            public bool? AllowIndexing => this.Domain.AllowIndexing;

            public bool? BlockIncompatible => this.Domain.BlockIncompatible;

            public bool? EnableSitemap => this.Domain.EnableSitemap;

            public string SiteOwnerJson => this.Domain.SiteOwnerJson;

            public DateTime? DatePrivacyStatement => this.Domain.DatePrivacyStatement;

            public int? CookiePersistentTimeout => this.Domain.CookiePersistentTimeout;

            public string LoginRedirect => this.Domain.LoginRedirect;

            public string LoginViewOverride => this.Domain.LoginViewOverride;

            public string ErrorView => this.Domain.ErrorView;

            public bool? CSPEnabled => this.Domain.CSPEnabled;

            public bool? AcceptLanguage => this.Domain.AcceptLanguage;

            public bool? IconSet => this.Domain.IconSet;
        }
    }
}
