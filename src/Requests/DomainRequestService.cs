/*
 * Maps an incoming request to a configured domain and DNS entry from cached entity collections.
 * GetDomain captures scheme, host and port. DetectAndSetDomain then tries a DNS match on the exact
 * host, then on the host with its first label removed. Failing that, it falls back to the first
 * cached domain, or to mockup models when the cache is empty, and records the path taken in
 * Choice. Non-local requests also get HTTPS, proxy, AJAX and protocol details, and Accept-Language
 * is parsed when the domain enables it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Requests
{
    using Common;
    using Culture;
    using Models;

    public class DomainRequestService : IDomainRequestService
	{
		public readonly EntityCollectionCache<DomainEntity> DomainCache;
		public readonly EntityCollectionCache<DomainDnsEntity> DomainDnsCache;
		public readonly CultureHelper CultureHelper;

		public readonly ILogger<DomainRequestService> Logger;

		public DomainRequestService(
			EntityCollectionCache<DomainEntity> domainCache, 
			EntityCollectionCache<DomainDnsEntity> domainDnsCache,
			CultureHelper cultureHelper,
			ILogger<DomainRequestService> logger
		) {

			Logger = logger;

			DomainCache = domainCache;
			DomainDnsCache = domainDnsCache;

			CultureHelper = cultureHelper;
		}

		/// <summary>
		/// Returns null when no cached DNS entry has this id.
		/// </summary>
		public virtual IDomainDnsEntity GetDomainDnsById(uint fkDomainDns) {
			return DomainDnsCache.Collection.FirstOrDefault(dns => dns.Id == fkDomainDns);
		}
		/// <summary>
		/// Builds a result with no request, so DNS matching is skipped and the fallback or mockup
		/// domain is used.
		/// </summary>
		public virtual DomainRequestResult GetDefault() {
			DomainRequestResult result = new DomainRequestResult();
			result.IsLocal = true;

			DetectAndSetDomain(result, DomainCache.Collection, DomainDnsCache.Collection);
			return result;
		}
		public virtual DomainRequestResult GetDomain(HttpContext context) {
			DomainRequestResult result = new DomainRequestResult();
			HttpRequest httpRequest = context?.Request;

			result.RequestedScheme = httpRequest?.GetScheme();
			result.RequestedHostname = httpRequest?.GetHostname();
			result.RequestedPort = httpRequest?.GetPort();
			// A missing request or empty hostname marks the result local, which skips DNS matching
			// and every request detail below.
			result.IsLocal = httpRequest == null || string.IsNullOrEmpty(result.RequestedHostname);

			DetectAndSetDomain(result, DomainCache.Collection, DomainDnsCache.Collection);

			if (!result.IsLocal) {

				result.RequestUri = httpRequest.Uri();
				// DetectAndSetDomain assigns a domain on every path, a mockup at worst, so Domain
				// is dereferenced without a check.
				result.RequiresHttps = result.Domain.Protocols.GetValueOrDefault() == DomainProtocols.HttpsOnly;
				result.BehindProxy = httpRequest.RemoteIPAddres().behindProxy;

				result.IsAjaxRequest = httpRequest.IsAjaxRequest();
				result.IsHttps = httpRequest.IsHttps;
				result.Protocol = QuaraNo.Common.ConvertValue.To<QuaraNo.Common.HttpProtocols?>(httpRequest.Protocol);

				if (result.Domain.AcceptLanguage.GetValueOrDefault()) {

					var stringValues = httpRequest?.Headers.AcceptLanguage;
					if (stringValues.HasValue) {
						string? langs = stringValues.Value.ToString();
						if (langs != null) {
							// The header is split on commas so ParseList gets one entry per
							// language; "en-US,en;q=0.9" becomes "en-US" and "en;q=0.9".
							var langStrArr = langs.Split(',');
							if (langStrArr != null) {
								var requestLanguages = Microsoft.Net.Http.Headers.StringWithQualityHeaderValue.ParseList(langStrArr);
								if (requestLanguages != null) {
									result.RequestLanguages = requestLanguages;
								}
							}
						}
					}
				}
			}

			return result;
		}

		public virtual DomainRequestResult DetectAndSetDomain(
				  DomainRequestResult result,
				  List<DomainEntity> domainCollection,
				  List<DomainDnsEntity> domainDnsCollection
				) {

			// Local results skip DNS matching and go straight to the fallback.
			if (!result.IsLocal) {

				// Kolla upp mot domainDns tabellen
				//  Handskas med detta i requestHandling (om locale skiljer sig från accept language, vad har prioritet ect.)
				DomainDnsEntity? matchingDnsEntity = MatchDomainDns(result.RequestedHostname, domainDnsCollection);
				if (matchingDnsEntity != null) {
					result.DomainDns = matchingDnsEntity;

					// A DNS entry whose domain is missing is not a match and continues to the
					// fallback below.
					result.Domain = domainCollection.FirstOrDefault(d => d.Id == matchingDnsEntity.FkDomain);
					result.IsMatch = result.Domain != null;
					result.Choice = result.IsMatch ? DomainRequestChoice.MatchOnDns : null;
					if (result.IsMatch) {
						return result;
					}
				}
			}


			// IsMatch stays false on this path. Any DNS entry set above for a missing domain is
			// overwritten with the domain's FkDefaultDns entry, or else any entry of that domain,
			// and is null when neither exists.
			if (!result.IsMatch && domainCollection.Count > 0) {
				result.IsMatch = false;
				result.Domain = domainCollection.First();
				result.DomainDns = domainDnsCollection.FirstOrDefault(dns => dns.Id == result.Domain.FkDefaultDns) ?? domainDnsCollection.FirstOrDefault(dns => dns.FkDomain == result.Domain.Id);

				result.Choice = DomainRequestChoice.FallbackToDefault;

				return result;
			}

			// With an empty domain cache, mockup models fill Domain and DomainDns and Choice
			// records Mockup.
			result.Domain = new MockupDomainModel();
			result.DomainDns = new MockupDomainDnsModel();

			result.Choice = DomainRequestChoice.Mockup;

			return result;
		}

		/// <summary>
		/// Null or empty hostnames return null.
		/// </summary>
		public virtual DomainDnsEntity? MatchDomainDns(string? hostname, List<DomainDnsEntity> domainDnsCollection) {
			if (string.IsNullOrEmpty(hostname)) {
				return null;
			}

			// Match on name
			DomainDnsEntity? domainDns = null;
			domainDns = domainDnsCollection.FirstOrDefault(d => string.Equals(d.Dns, hostname, StringComparison.OrdinalIgnoreCase));

			// Only the first label is stripped: "a.b.c.d" is retried as "b.c.d", never as "c.d". A
			// hostname with no dot gets no retry.
			if (domainDns == null && hostname.Contains('.')) {
				// Try without subdoamin
				var tmpArr = hostname.Split('.');
				var parentHostname_builder = new System.Text.StringBuilder();
				for (int i = 1; i < tmpArr.Length; i++) {
					if (parentHostname_builder.Length > 0) {
						parentHostname_builder.Append(".");
					}

					parentHostname_builder.Append(tmpArr[i]);
				}

				domainDns = domainDnsCollection.FirstOrDefault(d => string.Equals(d.Dns, parentHostname_builder.ToString(), StringComparison.OrdinalIgnoreCase));
			}

			return domainDns;
		}


		/// <summary>
		/// Applies the same exact-then-parent host matching to the URI host, but returns the owning
		/// domain, with no fallback to a default domain.
		/// </summary>
		public virtual DomainEntity? GetDomainByUrl(Uri uri) {
			// Match on name
			string? hostname = uri.Host;
			var domainDnsCollection = DomainDnsCache.Collection;

			// Kolla upp mot domainDns tabellen
			//  Handskas med detta i requestHandling (om locale skiljer sig från accept language, vad har prioritet ect.)


			DomainDnsEntity? domainDns = null;
			domainDns = domainDnsCollection.FirstOrDefault(d => string.Equals(d.Dns, hostname, StringComparison.OrdinalIgnoreCase));

			if (domainDns == null && hostname.Contains('.')) {
				// Try without subdoamin
				var tmpArr = hostname.Split('.');
				var parentHostname_builder = new System.Text.StringBuilder();
				for (int i = 1; i < tmpArr.Length; i++) {
					if (parentHostname_builder.Length > 0) {
						parentHostname_builder.Append(".");
					}

					parentHostname_builder.Append(tmpArr[i]);
				}

				domainDns = domainDnsCollection.FirstOrDefault(d => string.Equals(d.Dns, parentHostname_builder.ToString(), StringComparison.OrdinalIgnoreCase));
			}
			if (domainDns != null) {
				// Null also when the DNS entry's domain is not in the domain cache.
				return DomainCache.Collection.FirstOrDefault(d => d.Id == domainDns.FkDomain);
			}

			return null;
		}


	}
}
