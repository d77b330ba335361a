/*
 * Turns an application-relative path into an absolute URL, taking the host from the domain's DNS
 * entries and the scheme from the domain's protocol setting. The IUrlHelper overload and the
 * path-only overload both funnel into the four-argument CanonicalUrl. That method normalizes the
 * path, picks the DNS entry and the protocol, expands "~" through the request's IUrlHelper and
 * assembles the result with UriBuilder.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Linq.Expressions;
using QuaraNo.Common;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms
{
    public class CanonicalUrlService: ICanonicalUrlService
    {
        public readonly CmsApplicationInfo CmsApplicationInfo;

        public CanonicalUrlService(CmsApplicationInfo cmsApplicationInfo)
        {
            CmsApplicationInfo = cmsApplicationInfo;
        }
        public virtual string CanonicalUrl(IUrlHelper urlHelper, CmsRequestContext requestContext, HttpProtocols? protocol,
                                       IDomainDnsEntity dnsEntity, string relativePath)
        {
            return CanonicalUrl(requestContext, protocol, dnsEntity, relativePath);
        }

        public virtual string CanonicalUrl(CmsRequestContext requestContext, string relativePath)
        {
            return CanonicalUrl(requestContext, null, null, relativePath);
        }

        public virtual string CanonicalUrl(CmsRequestContext requestContext, HttpProtocols? protocol,
                                       IDomainDnsEntity dnsEntity, string relativePath)
        {
            var url = requestContext.GetService<IUrlHelper>();
            IDomainEntity domain = requestContext.Domain;
            // Empty becomes the root, and a string matching the protocol pattern is returned
            // unchanged. "./x" or a bare "x" become "~/x" so Content can expand them, e.g. "about"
            // becomes "~/about".
            if (string.IsNullOrEmpty(relativePath))
            {
                relativePath = "~/";
            }
            else
            {
                if (QuaraNo.Common.Validation.UriProtocol.IsMatch(relativePath))
                {
                    return relativePath;
                }

                if (relativePath.StartsWith("./"))
                {
                    relativePath = $"~/{relativePath.Substring(2)}";
                }
                else if (!relativePath.StartsWith("~") && !relativePath.StartsWith("/"))
                {
                    relativePath = $"~/{relativePath}";
                }
            }

            // Fallback order: the given entry, then the request's entry, then the cached entries
            // of this domain with the domain's default DNS sorted first.
            dnsEntity = dnsEntity ?? requestContext.DomainDns ??
                        requestContext.DomainDnsCache().Where(d => d.FkDomain == domain.Id)
                                      .OrderBy(d => d.Id == domain.FkDefaultDns ? 0 : 1)
                                      .FirstOrDefault();

            // An entry flagged ForceDefaultDns is swapped for the domain's default entry, so
            // canonical links from such an entry point at the default host.
            if (dnsEntity?.ForceDefaultDns != null && dnsEntity.ForceDefaultDns.Value &&
                domain.FkDefaultDns != null && domain.FkDefaultDns != dnsEntity.Id)
            {
                dnsEntity = requestContext.DomainDnsCache()
                                          .FirstOrDefault(d => d.Id == requestContext.Domain.FkDefaultDns);
            }
            if (protocol == null)
            {
                // Mixed is treated as https; an unknown domain or unset protocol falls back to
                // http.
                switch ((domain ?? requestContext.DomainCache().FirstOrDefault(d => d.Id == dnsEntity.FkDomain))
                    ?.Protocols)
                {
                    case DomainProtocols.Mixed:
                    case DomainProtocols.HttpsOnly:
                        protocol = HttpProtocols.Https;
                        break;

                    default:
                        protocol = HttpProtocols.Http;
                        break;
                }
            }

            relativePath = url.Content(relativePath ?? "~/");

            // Without a DNS entry the host comes from the incoming request, which is reachable
            // only when the context is a RequestHelper.
            var host  = dnsEntity?.Dns ?? (requestContext as RequestHelper)?.Request.Host.Host;
            var builder = new UriBuilder($"{protocol ?? HttpProtocols.Http}://{host}{relativePath}");
            builder.FixDefaultPort();
            return builder.ToString();
        }

    }
}
