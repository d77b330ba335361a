using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Common;

namespace QuaraNo.Cms.Nodes
{
    /// <summary>
    /// UrlHelper extension to create canonical url's based on a nodeid
    /// </summary>
    public static class NodeCanonicalUrlHelperExtensions
    {
        /// <summary>
        /// Create canonical url for given node
        /// </summary>
        /// <param name="urlHelper"></param>
        /// <param name="requestContent"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static string CanonicalByNode(this IUrlHelper urlHelper, CmsRequestContext requestContent, SiteNode node)
        {
            if (node == null)
                return null;

            IDomainEntity domain = requestContent.Domain;
            IDomainDnsEntity domaindns = requestContent.DomainDns;

            // Search for domain and domaindns in profile
            List<uint> domainIds = node.FindAllDomains();

            if(!domainIds.IsEmpty())
            {
                List<DomainDnsEntity> domainDnsCache = requestContent.DomainDnsCache();
                uint fkDomain = domainIds.FirstOrDefault();

                domain = requestContent.DomainCache().FirstOrDefault(d => d.Id == fkDomain);
                // Prefers the domain's default DNS entry and otherwise takes the first DNS entry
                // of that domain. A fkDomain not in the cache leaves domain null and throws here.
                domaindns = domainDnsCache.FirstOrDefault(d => d.Id == domain.FkDefaultDns) ?? domainDnsCache.FirstOrDefault(d => d.FkDomain == fkDomain);
            }

            return urlHelper.Canonical(requestContent, domain, domaindns, node);
        }

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, IDomainEntity domain, IDomainDnsEntity dns, SiteNode node)
        {
            string path = null;

            if (node == null)
                return null;

            // The domain's default page maps to the site root "~". A node with a null Url leaves
            // path null.
            if (domain.FkNodeDefault.HasValue && node.Id == domain.FkNodeDefault.Value)
                path = "~";
            else if (node.Url != null)
                path = node.NodeToRelativePath();

            return urlHelper.Canonical(requestContext, domain, dns, path);
        }

        public static string Canonical(this IUrlHelper urlHelper, CmsRequestContext requestContext, IDomainEntity domain, IDomainDnsEntity dns, string relativePath)
        {
            if (domain == null)
                domain = requestContext.Domain;

            if (dns == null)
                dns = requestContext.DomainDns;

            // Https is chosen only when Protocols equals DomainProtocols.HttpsOnly. Everything else,
            // including null, gives plain Http.
            HttpProtocols httpProtocol = (domain.Protocols.HasValue && domain.Protocols == DomainProtocols.HttpsOnly) ? HttpProtocols.Https : HttpProtocols.Http;
            string hostname = dns.Dns;

            return requestContext.GetService<ICanonicalUrlService>().CanonicalUrl(httpProtocol, hostname, requestContext.RequestAlternativePort(), urlHelper.Content(relativePath));
        }

        /// <summary>
        /// Get alternative port from context
        /// </summary>
        /// <param name="requestContext"></param>
        /// <returns></returns>
        public static int? RequestAlternativePort( this CmsRequestContext requestContext)
        {
            // With no request, or no port on its host, the port counts as 80.
            int port = (requestContext is RequestHelper requestHelper ? requestHelper.Request.Host.Port : null) ?? 80;

            // Port 80 and 443 are generic so we don't need a port information
            return port switch {
                80 => null,
                443 => null,
                _ => port
            };
        }

        /// <summary>
        /// Create absolute url
        /// </summary>
        /// <param name="service"></param>
        /// <param name="protocol"></param>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CanonicalUrl(this ICanonicalUrlService service, HttpProtocols protocol, string hostname, int? port, string path)
        {
            // UriBuilder treats -1 as no port, so 80, 443 and null all leave the port out of the
            // address.
            UriBuilder builder = new UriBuilder(protocol == HttpProtocols.Https ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, hostname, port == 80 ? -1 : (port == 443 ? -1 : port ?? -1), path);

            return builder.ToString();
        }
    }
}
