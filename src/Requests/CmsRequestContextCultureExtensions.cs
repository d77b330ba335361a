/*
 * Resolves and stores the culture used for a CMS request. Reads fall back in layers: first the
 * culture on the request context's stack, then the culture of the domain matched by
 * ValidateRequest, then the configured default. Writes go through a culture container held in the
 * context's storage. The resulting culture is then copied into the ASP.NET Core
 * IRequestCultureFeature for online requests, so framework localization sees the same value.
 * GetAvailableLanguageForDomain separately prefers a browser Accept-Language match over the
 * domain's own culture.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Net.Http.Headers;
using System;
using System.Globalization;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;

namespace QuaraNo.Cms.Requests
{
	public static class CmsRequestContextCultureExtensions
	{
		/// <summary>
		/// Accept-Language is tried first, and only when the domain enables it. Languages are
		/// walked from highest quality down, with a missing quality counting as 1.0, and the first
		/// one equal to an indexed cache key (ignoring case) wins. For "sv;q=0.8, en", en is tried
		/// before sv. Otherwise the language code of the domain's own culture is returned, or null
		/// when the domain, culture or code is missing.
		/// </summary>
		public static AvailableCultures? GetAvailableLanguageForDomain(this ICmsDomainContext domainContext, RequestHelper requestContext) {
			IDomainEntity? domain = domainContext?.Domain;
			if (domain != null) {
				var culture = requestContext.Culture();
				if (domain.AcceptLanguage.GetValueOrDefault()) {
					var acceptLang = domainContext.RequestLanguages;
					if (acceptLang != null) {
						var cultureCacheIndexed = culture.CultureCache?.Indexed();
						if (cultureCacheIndexed != null) {

							foreach (var lang in acceptLang.OrderByDescending(r => r.Quality ?? 1.0)) {
								foreach (var cculture in cultureCacheIndexed) {
									if (lang.Value.Equals(cculture.Key, StringComparison.OrdinalIgnoreCase)) {
										return cculture.Value;
									}
								}
							}
						}
					}
				}

				if (domain.FkCulture.HasValue) {

					var fkCulture = domain.FkCulture.Value;
					var cultureModel = culture.CultureCache?.FirstOrDefault(c => c.Id == fkCulture);
					if (cultureModel != null) {
						if (cultureModel.LanguageCode.HasValue) {
							return cultureModel.LanguageCode;
						}
					}
				}

			}

			return null;
		}

		/// <summary>
		/// Returns the cached culture entity only when it exists and has a language code; a domain
		/// without FkCulture, or a culture lacking a code, yields null.
		/// </summary>
		public static CultureEntity? GetCultureInfoForDomain(this IDomainEntity domain, CmsRequestContext requestContext) {
			if (domain?.FkCulture != null) {
				var cultureModel = requestContext.CultureCache().FirstOrDefault(c => c.Id == domain.FkCulture);
				if (cultureModel != null) {
					if (cultureModel.LanguageCode.HasValue) {
						return cultureModel;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Falls back to the configured default culture when nothing is set on the request stack.
		/// </summary>
		public static CultureInfo? GetCulture(this IHtmlHelper htmlHelper) {
			var requestContext = htmlHelper.GetService<CmsRequestContext>();
			return requestContext.GetCulture() ?? requestContext.Culture().DefaultCulture;
		}

		public static CultureInfo? GetCulture(this HttpContext httpContext) {
			var requestContext = httpContext.RequestServices.GetService<CmsRequestContext>();
			return requestContext.GetCulture() ?? requestContext.Culture().DefaultCulture;
		}

		public static CultureInfo? GetCulture(this CmsRequestContext requestContext) {
			return requestContext.Stack.GetCulture();
		}

		public static CultureInfo SetCulture(this CmsRequestContext requestContext, AvailableCultures selectedCulture) {
			// Passes false so a newly created container is not first seeded with the domain
			// culture; the container's result is then copied into the request culture feature.
			return requestContext.SetRequestCultureFeature(requestContext.GetCultureContextContainer(false).SetCulture(selectedCulture));
		}

		public static CultureInfo SetCulture(this CmsRequestContext requestContext, CultureInfo culture) {
			return requestContext.SetRequestCultureFeature(requestContext.GetCultureContextContainer(false).SetCulture(culture));
		}

		public static CultureInfo? SetRequestCultureFeature(this CmsRequestContext requestContext, CultureInfo? culture) {
			var httpContext = (requestContext as CmsOnlineRequestContext)?.Context;
			// The feature is replaced only for an online request and a known culture; the culture
			// is returned either way.
			if (culture != null) httpContext?.Features.Set<IRequestCultureFeature>(new RequestCultureFeature(new RequestCulture(culture), null));
			return culture;
		}

		/// <summary>
		/// Resolves the fallback culture and then stores it through SetCulture, updating both the
		/// container and the request culture feature.
		/// </summary>
		public static CultureInfo? UseDefaultCulture(this CmsRequestContext requestContext) {
			CultureInfo? culture = requestContext.GetRequestDomainOrDefaultCulture();
			return requestContext.SetCulture(culture);
		}

		public static CultureInfo GetRequestDomainOrDefaultCulture(this HttpContext context) => context.RequestServices.GetService<CmsRequestContext>().GetRequestDomainOrDefaultCulture();

		public static CultureInfo GetRequestDomainOrDefaultCulture(this CmsRequestContext requestContext) {

			ISessionContainer session = requestContext.Session;

			var culture = requestContext.GetCulture();
			if (culture != null) {
				return culture;
			}

			// Only reached when no culture is set yet; the domain matched for this request
			// supplies its culture before the global default.
			var nfo = requestContext.ValidateRequest();
			if (nfo != null) {
				var outCulture = nfo?.DomainCultureInfo;
				if (outCulture != null) {
					return outCulture;
				}
			}

			return requestContext.Culture().DefaultCulture;
		}

		/// <summary>
		/// The factory given to Storage builds the container from services. When setDefaultOnNew is
		/// true, it seeds the container with the culture of the domain matched by ValidateRequest.
		/// With no matched domain culture, the container is left as the service created it.
		/// </summary>
		public static CmsRequestContextCultureContainer GetCultureContextContainer(this CmsRequestContext requestContext, bool setDefaultOnNew) {
			return requestContext.Storage<CmsRequestContextCultureContainer>(() => {
				var container = requestContext.GetService<CmsRequestContextCultureContainer>();
				if (setDefaultOnNew) {
					var result = requestContext.ValidateRequest();
					if (result != null) {
						var culture = result.DomainCultureInfo;
						if (culture != null) {
							container.SetCulture(culture);
						}
					}
				}

				return container;
			});
		}

	}
}
