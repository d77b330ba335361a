/*
 * Exposes what is known about a request's domain: the requested scheme, hostname, port and URI,
 * the domain and DNS entities, and flags for match, locality, AJAX, HTTPS and proxy.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Localization;
using QuaraNo.Common.Uri;

namespace QuaraNo.Cms.Requests;

public interface ICmsDomainContext
{
    string RequestedScheme { get; }
    string RequestedHostname { get; }
    int? RequestedPort { get; }
    System.Uri RequestUri { get; }
    IDomainEntity Domain { get; }
    IDomainDnsEntity DomainDns { get; }
    bool IsMatch { get; }
    bool IsLocal { get; }
    bool IsAjaxRequest { get; }
    bool IsHttps { get; }
    bool BehindProxy { get; }
    QuaraNo.Common.HttpProtocols? Protocol { get; }
    bool RequiresHttps { get; }
    /// <summary>
    /// Nullable, so an unset choice can be told apart from MatchOnDns, whose value is 0.
    /// </summary>
    DomainRequestChoice? Choice { get; }
    /// <summary>
    /// The only settable member; each entry pairs a language string with an optional quality
    /// factor.
    /// </summary>
    IList<StringWithQualityHeaderValue> RequestLanguages { get; set; }
}
