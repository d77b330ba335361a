/*
 * Reads and writes the visitor's cookie-consent choice. A per-domain hash of the privacy statement
 * date and of every registered consent setting is stored in the cookie. A cookie whose hash no
 * longer matches is treated as absent, so changing either one makes the consent prompt appear
 * again. GetCurrent turns a valid cookie into a model, with restrictive defaults otherwise.
 * SetAcceptCookiesCookie writes the cookie and updates the model resolved from the request
 * context.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm.Entities;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuaraNo.Cms.Cookies.AcceptCookie
{
    public class CmsAcceptCookieService : ICmsAcceptCookieService
    {
        #region Constants
        public const string CookieKey = "ac";

        #endregion
        public CmsAcceptCookieService()
        {
            // A cached dictionary of domain hashes keyed by domain id. It declares a dependency on
            // the Domain DateModified field, and its factory starts an empty dictionary.
            _cacheDomainCookieHash = new()
            {
                Dependencies = [EntityFieldUtils.GetEntityField<DomainFields>(x => x.DateModified)],
                MethodCall = () => new()
            };
        }

        protected CacheMethodOutput<ConcurrentDictionary<uint, string>> _cacheDomainCookieHash;
        public virtual string AcceptCookieDomainHash(CmsRequestContext requestContext)
        {
            // The hash is computed once per domain id and reused until the cached dictionary is
            // rebuilt.
            return _cacheDomainCookieHash.GetObject().GetOrAdd(requestContext.Domain.Id, key =>
            {
                // Non-empty settings strings are sorted and lowercased before joining with "/", so
                // the hash does not depend on the order of the implementations. "ns" stands in
                // when nothing is produced.
                string settings = GetAcceptCookieSettings(requestContext)?.
                Select(a => a.AcceptCookieSettings(requestContext)).
                Where(a => !string.IsNullOrEmpty(a?.Settings)).
                OrderBy(a => a.Settings).
                Select(a => a.Settings.ToLowerInvariant()).
                Combine("/") ?? "ns";
                string privacyStatement = requestContext.Domain.DatePrivacyStatement?.ToDateStamp().ToString() ?? "ns";
                // Hashes "date/settings" and keeps everything after the first eight characters of
                // the hash string.
                return (privacyStatement + "/" + settings).SHA256Hash().Substring(8);
            });
        }

        /// <summary>
        /// A cookie is valid only if it exists and its stored hash equals the current domain hash.
        /// </summary>
        public virtual bool AcceptCookieValid(CmsRequestContext requestContext, AcceptCookie acceptCookie)
        {
            if (acceptCookie == null)
                return false;

            string cookieHash = AcceptCookieDomainHash(requestContext);
            if (cookieHash != acceptCookie?.DataPrivacyHash) return false;

            return true;
        }
        /// <summary>
        /// With no valid cookie the model reports nothing set, analytics disabled and social media
        /// not allowed.
        /// </summary>
        public virtual CmsAcceptCookieModel GetCurrent(CmsRequestContext requestContext)
        {
            var cookie = requestContext.SessionCookie<AcceptCookie>();
            if (cookie != null && AcceptCookieValid(requestContext, cookie))
            {
                return new()
                {
                    Set = true,
                    HasAcceptCookie = cookie.AcceptCookies == 1,
                    DisableAnalytics = cookie.DisableAnalytics == 1,
                    AllowSocialMedia = cookie.DisableSocialMedia != 1,
                    AdditionalSettings = cookie.AdditionalSettings?.Count > 0 ? cookie.AdditionalSettings : null
                };
            }

            return new()
            {
                Set = false,
                HasAcceptCookie = false,
                DisableAnalytics = true,
                AllowSocialMedia = false,
                AdditionalSettings = null,
            };
        }
        /// <summary>
        /// Anything but an explicit true disables a category. A null model therefore gives
        /// disableAnalytics and disableSocialMedia both true.
        /// </summary>
        public virtual void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, CookieSettingsModel model)
        {
            SetAcceptCookiesCookie(requestContext, accepted, model?.AllowAnalytics != true, model?.AllowSocialMedia != true, model?.AdditionalSettings);
        }
        public virtual void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, bool disableAnalytics, bool disableSocialMedia)
        {
            SetAcceptCookiesCookie(requestContext, accepted, disableAnalytics, disableSocialMedia, (List<string>)null);
        }
        public virtual void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, bool disableAnalytics, bool disableSocialMedia, List<string> additionalSettings)
        {
            // Updating the resolved model lets later code in the same request see the new choice
            // without reading the cookie again.
            var cmsCookie = requestContext.GetService<CmsAcceptCookieModel>();
            requestContext.SessionCookie<AcceptCookie>(new()
            {
                DataPrivacyHash = AcceptCookieDomainHash(requestContext),
                AcceptCookies = accepted ? 1 : 0,
                DisableSocialMedia = disableSocialMedia ? 1 : 0,
                DisableAnalytics = disableAnalytics ? 1 : 0,
                AdditionalSettings = additionalSettings
            });
            cmsCookie.Set = true;
            // Matches the value stored in the cookie.
            cmsCookie.HasAcceptCookie = accepted;
            cmsCookie.DisableAnalytics = disableAnalytics;
            cmsCookie.AllowSocialMedia = !disableSocialMedia;
            cmsCookie.AdditionalSettings = additionalSettings;
        }


        /// <summary>
        /// The list of settings providers is built on first use and then kept on this service
        /// instance.
        /// </summary>
        protected List<ICmsConfigureAcceptCookieSettings> _cacheAcceptCookieSettings { get; set; }
        public virtual List<ICmsConfigureAcceptCookieSettings> GetAcceptCookieSettings(CmsRequestContext requestContext)
        {
            return GetAcceptCookieSettings(requestContext.Services);
        }
        public virtual List<ICmsConfigureAcceptCookieSettings> GetAcceptCookieSettings(IServiceProvider services)
        {
            // Each type found is taken from the services when registered, or else created with
            // Activator.CreateInstance, which needs a parameterless constructor.
            return _cacheAcceptCookieSettings ?? (_cacheAcceptCookieSettings = TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureAcceptCookieSettings>().Select(type => (services.GetService(type) ?? Activator.CreateInstance(type)) as ICmsConfigureAcceptCookieSettings).ToList());
        }
    }
}
