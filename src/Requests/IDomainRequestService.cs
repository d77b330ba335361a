/*
 * Declares how a request's domain is resolved: from an HttpContext, as a default, or by matching a
 * hostname against lists of domain and DNS entities.
 */
using Microsoft.AspNetCore.Http;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Uri;

namespace QuaraNo.Cms.Requests;
public interface IDomainRequestService
{
    DomainRequestResult GetDefault();
    DomainRequestResult GetDomain(HttpContext context);

    DomainRequestResult DetectAndSetDomain(DomainRequestResult result, List<DomainEntity> domainCollection, List<DomainDnsEntity> domainDnsCollection);
    /// <summary>
    /// The return is nullable, so callers must check it before use.
    /// </summary>
    DomainDnsEntity? MatchDomainDns(string hostname, List<DomainDnsEntity> domainDnsCollection);
    DomainEntity? GetDomainByUrl(System.Uri uri);
    IDomainDnsEntity? GetDomainDnsById(uint fkDomainDns);
}
