/*
 * Builds canonical URLs from a relative path, either from the request context alone or with an
 * explicit URL helper, protocol and DNS entry.
 */
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms;

public interface ICanonicalUrlService
{
    public string CanonicalUrl(CmsRequestContext requestContext,string relativePath);
    string CanonicalUrl(IUrlHelper urlHelper, CmsRequestContext requestContext, HttpProtocols?protocol, IDomainDnsEntity dnsEntity, string relativePath);
}
