using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Common.Maintenance;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Encryption;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms
{
    /// <summary>
    /// Some CmsContext extensions that are called often.
    /// </summary>
	public static class CmsRequestContextAdditionalExtensions
    {
        /// <summary>
        /// The request context is not used; this simply creates a new helper.
        /// </summary>
        public static EntityHelper CreateEntityHelper(this CmsRequestContext requestContext)
        {
            return EntityHelper.Create();
        }

        /// <summary>
        /// Determines whether the specified context has account.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the specified context has account; otherwise, <c>false</c>.</returns>
        public static bool HasAccount(this CmsRequestContext context)
        {
            if (context == null)
            {
                return false;
            }

            // True only when an account object exists and its Id is non-null.
            return context.Account?.Id != null;
        }

        /// <summary>
        /// Determines whether the specified context has session.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the specified context has session; otherwise, <c>false</c>.</returns>
        public static bool HasSession(this CmsRequestContext context)
        {
            if (context == null)
            {
                return false;
            }

            // A missing session object counts as no session.
            return context.Session?.HasSession() ?? false;
        }

        /// <summary>
        /// Gets the authorization.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>ICmsAuthorizationBag.</returns>
        public static ICmsAuthorizationBag Authorization(this CmsRequestContext requestContext)
        {
            // Storage caches the factory's result in the request, so the authorization service is
            // queried once per request. A missing service stores null.
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<ICmsAuthorizationService>()?.Current;
            });
        }

        /// <summary>
        /// Gets the culture.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>CultureHelper.</returns>
        public static CultureHelper Culture(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<CultureHelper>();
            });
        }

        /// <summary>
        /// Gets the application information.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>CmsApplicationInfo.</returns>
        public static CmsApplicationInfo ApplicationInfo(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<CmsApplicationInfo>();
            });
        }

        /// <summary>
        /// Gets the media helper.
        /// </summary>
        public static Media.MediaHelper MediaHelper(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() => requestContext.Services.GetService<Media.MediaHelper>());
        }

        /// <summary>
        /// Gets the application logging.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>ApplicationLogging.</returns>
        public static ApplicationLogging Logging(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<ApplicationLogging>();
            });
        }

        /// <summary>
        /// Gets the LogCategoryEntities.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;LogCategoryEntity&gt;.</returns>
        public static List<LogCategoryEntity> LogCategories(this CmsRequestContext requestContext)
        {
            // The sorted copy is made once per request; later changes to the shared cache are not
            // seen until the next request.
            return requestContext.Storage(() =>
            {
                var cache = requestContext.Services.GetService<EntityCollectionCache<LogCategoryEntity>>();
                // With no category cache registered, the result is null instead of an empty list.
                if (cache == null)
                {
                    return null;
                }

                // Sorted by Category, so callers get a stable order whatever order the cache
                // holds.
                return cache.Collection.OrderBy(c => c.Category).ToList();
            });
        }

        /// <summary>
        /// Gets the random system.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>RandomHelper.</returns>
        public static RandomHelper Random(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<RandomHelper>();
            });
        }

        /// <summary>
        /// Gets the application settings.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>CmsSettingsHelper.</returns>
        public static CmsSettingsHelper Settings(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<CmsSettingsHelper>();
            });
        }

        /// <summary>
        /// Gets the maintenance settings.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>MaintenanceSettings.</returns>
        public static MaintenanceSettings MaintenanceSettings(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<MaintenanceSettings>();
            });
        }

        /// <summary>
        /// Gets the mimetype entities.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;MimetypeEntity&gt;.</returns>
        public static List<MimetypeEntity> Mimetypes(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                // Unlike LogCategories, this dereferences the service directly and throws if the
                // cache is not registered. The shared list itself is returned, not a copy.
                return requestContext.Services.GetService<EntityCollectionCache<MimetypeEntity>>().Collection;
            });
        }

        /// <summary>
        /// Gets the culture cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;CultureEntity&gt;.</returns>
        public static List<CultureEntity> CultureCache(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                // Returns the shared cache collection, and it is kept for the rest of the request.
                return requestContext.Services.GetService<EntityCollectionCache<CultureEntity>>().Collection;
            });
        }

        /// <summary>
        /// Gets the domain cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;DomainEntity&gt;.</returns>
        public static List<DomainEntity> DomainCache(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<EntityCollectionCache<DomainEntity>>().Collection;
            });
        }

        /// <summary>
        /// Gets the domain DNS cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;DomainDnsEntity&gt;.</returns>
        public static List<DomainDnsEntity> DomainDnsCache(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<EntityCollectionCache<DomainDnsEntity>>().Collection;
            });
        }

        /// <summary>
        /// Gets the authorization cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;AuthorizationEntity&gt;.</returns>
        public static List<AuthorizationEntity> AuthorizationCache(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<EntityCollectionCache<AuthorizationEntity>>().Collection;
            });
        }

        /// <summary>
        /// Gets the encryptedy key.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>EncrypedKeyhelper.</returns>
        public static EncrypedKeyhelper EncryptedKey(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<EncrypedKeyhelper>();
            });
        }

        /// <summary>
        /// Gets the site owner.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>SiteOwnerModel.</returns>
        public static SiteOwnerModel SiteOwner(this CmsRequestContext requestContext)
        {
            // Cached per request, so the domain container is consulted at most once per request.
            return requestContext.Storage(() =>
            {
                var domainEntity = requestContext.Domain;
                // Id 0 marks a request without a resolved domain, which has no site owner.
                if (domainEntity.Id == 0)
                {
                    return null;
                }

                // GetDomain returns null for an id missing from the domain cache, and the next
                // line would then throw.
                var domain = requestContext.Services.GetService<RequestDomainContainer>().GetDomain(domainEntity.Id);
                return domain.SiteOwner;
            });
        }

        /// <summary>
        /// Sites the structure.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>NodeContainer.</returns>
        public static Nodes.NodeContainer SiteStructure(this CmsRequestContext requestContext)
        {
            return requestContext.Storage(() =>
            {
                return requestContext.Services.GetService<Nodes.SiteStructureHelper>().Container();
            });
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <returns>System.Object.</returns>
        public static object GetService(this CmsRequestContext requestContext, Type objectType)
        {
            return requestContext.Services.GetService(objectType);
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestContext">The request context.</param>
        /// <returns>T.</returns>
        public static T GetService<T>(this CmsRequestContext requestContext)
        {
            // The cast throws for a value type T when the service is missing, because null cannot
            // unbox.
            return ((T)requestContext.Services.GetService(typeof(T)));
        }

        /// <summary>
        /// Creates the scope.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>IServiceScope.</returns>
        public static IServiceScope CreateScope(this CmsRequestContext requestContext)
        {
            // The caller owns the returned scope and must dispose it.
            return requestContext.Services.GetService<IServiceScopeFactory>().CreateScope();
        }

        /// <summary>
        /// Domains the authorization entity cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>List&lt;AuthorizationEntity&gt;.</returns>
        public static List<AuthorizationEntity> DomainAuthorizationEntityCache(this CmsRequestContext requestContext)
        {
            // Uses the domain resolved for the current request.
            return DomainAuthorizationEntityCache(requestContext, requestContext.Domain.Id);
        }

        /// <summary>
        /// Domains the authorization entity cache.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <param name="fkdomain">The fkdomain.</param>
        /// <returns>List&lt;AuthorizationEntity&gt;.</returns>
        public static List<AuthorizationEntity> DomainAuthorizationEntityCache(this CmsRequestContext requestContext, uint fkdomain)
        {
            // Entries with no FkDomain are global and apply to every domain. The rest must match
            // the given domain.
            return requestContext.GetService<EntityCollectionCache<AuthorizationEntity>>().Collection
                .Where(e => e.FkDomain == null ? true : e.FkDomain == fkdomain).ToList();
        }

        /// <summary>
        /// Views the helper.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>CmsViewHelper.</returns>
        public static CmsViewHelper ViewHelper(this CmsRequestContext requestContext)
        {
            // Not kept in request storage, so every call resolves the service again.
            return requestContext.Services.GetService<Cms.CmsViewHelper>();
        }

        /// <summary>
        /// Gets the maximum size of the request.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <returns>System.Int64.</returns>
        public static long MaxRequestSize(this CmsRequestContext requestContext)
        {
            // Falls back to 1073741824 bytes (1 GiB) when the setting is unset.
            return requestContext.Settings().MaxRequestSize ?? CmsStartupBase.OneGigabyte;
        }
    }
}
