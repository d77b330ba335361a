/*
 * Fields of one request log entry; every property is nullable, so an entry can be partly filled.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms;

public interface CmsRequestLoggerModel
{
    DateTime? DateRequest { get; set; }
    QuaraNo.Common.HttpMethod? Method { get; set; }
    string? Hostname { get; set; }
    string? Url { get; set; }
    string? Referrer { get; set; }

    /// <summary>
    /// Unsigned keys of the domain, session and account linked to the request.
    /// </summary>
    uint? FkDomain { get; set; }
    uint? FkSession { get; set; }
    uint? FkAccount { get; set; }

    int? Upload { get; set; }
    /// <summary>
    /// IPv4 is an int, which holds the 32 bits of an IPv4 address.
    /// </summary>
    int? IPv4 { get; set; }

    bool? Proxy { get; set; }
    bool? AcceptsCookies { get; set; }
}
