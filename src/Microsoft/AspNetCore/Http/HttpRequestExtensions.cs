/*
 * Extension methods that read headers and connection data to answer questions about an ASP.NET
 * Core request: its user agent and ETag, whether it is an AJAX call, whether it accepts an event
 * stream, its client address, and the host, scheme and port the client addressed. GetHostname,
 * GetScheme and GetPort prefer X-Forwarded-* headers over the request's own Host and Scheme when
 * those headers are present, and Uri and the referer checks are built on them. ValidateAjaxRequest
 * reads its referer setting from HttpContext.RequestServices, so it needs a request attached to a
 * live context.
 */
using System.Net;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Common;

namespace Microsoft.AspNetCore.Http;

public static class HttpRequestExtensions
{

    public const string HttpHeaderUseragent = "User-Agent";
    public const string HttpHeaderXRequestedWith = "X-Requested-With";
    public const string HttpHeaderXRequestedWithXMLHttpRequest = "XMLHttpRequest";
    public const string HttpHeaderXForwardedScheme = "X-Forwarded-Proto";
    public const string HttpHeaderXForwardedHost = "X-Forwarded-Host";
    public const string HttpHeaderXForwardedPort = "X-Forwarded-Port";
    public const string HttpHeaderXForwardedFor = "X-Forwarded-For";
    public const string HttpHeaderMsAspNetCoreToken = "MS-ASPNETCORE-TOKEN";
    public const string HttpHeaderRemoteAddr = "REMOTE_ADDR";
    public const string HttpHeaderETag = "If-None-Match";
    public const string HttpHeaderAccept = "Accept";

    /// <summary>
    /// Returns null when the request, its headers or the User-Agent header is missing; otherwise
    /// the StringValues is converted implicitly to a string.
    /// </summary>
    public static string? UserAgent(this Microsoft.AspNetCore.Http.HttpRequest httpRequest)
    {
        var headers = httpRequest?.Headers;
        if (headers == null)
        {
            return null;
        }

        if (!headers.ContainsKey(HttpHeaderUseragent))
        {
            return null;
        }

        return httpRequest!.Headers[HttpHeaderUseragent];
    }

    /// <summary>
    /// The headers indexer gives an empty StringValues for a missing header, so result is null only
    /// when httpRequest itself is null.
    /// </summary>
    public static string? GetETag(this Microsoft.AspNetCore.Http.HttpRequest? httpRequest)
    {
        var result = httpRequest?.Headers[HttpHeaderETag];
        if (result is null)
        {
            return null;
        }

        return result.Value;
    }

    public static bool IsDefined<T>(this MethodInfo method) where T : System.Attribute
    {
        return CustomAttributeExtensions.IsDefined(method, typeof(T));
    }

    /// <summary>
    /// Collapses ValidateAjaxRequest to a boolean and discards which check failed.
    /// </summary>
    public static bool IsAjaxRequest(this Microsoft.AspNetCore.Http.HttpRequest httpRequest)
    {
        AjaxRequestValidationResult r = ValidateAjaxRequest(httpRequest);
        if (r == AjaxRequestValidationResult.Ok)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks only at the action method's AjaxRequestAttribute and never inspects a request.
    /// </summary>
    public static bool IsAjaxRequest(this MethodInfo actionMethod)
    {
        if (actionMethod.IsDefined<AjaxRequestAttribute>())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Result of RemoteIPAddres; address is null when the connection reports no remote address.
    /// </summary>
    public class RemoteIPModel
    {
        public RemoteIPModel()
        {
        }

        public RemoteIPModel(IPAddress? address, bool behindProxy)
        {
            this.address = address;
            this.behindProxy = behindProxy;
        }

        public IPAddress? address { get; set; }
        public bool behindProxy { get; set; }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned. For example, a GET carrying
    /// X-Requested-With still yields RequestNotPostMethod. The header value must equal
    /// XMLHttpRequest exactly. When CmsSettingsHelper is not registered, refererValidation is null
    /// and the referer step is skipped.
    /// </summary>
    public static AjaxRequestValidationResult ValidateAjaxRequest(this Microsoft.AspNetCore.Http.HttpRequest httpRequest)
    {
        bool? refererValidation = httpRequest.HttpContext.RequestServices.GetService<CmsSettingsHelper>()?.RefererValidation;
        var m = httpRequest.Method.To<QuaraNo.Common.HttpMethod?>();
        if (m != QuaraNo.Common.HttpMethod.Post)
        {
            return AjaxRequestValidationResult.RequestNotPostMethod;
        }

        if (!httpRequest.Headers.ContainsKey(HttpHeaderXRequestedWith))
        {
            return AjaxRequestValidationResult.XRequestedWithHeaderMissing;
        }

        if (httpRequest.Headers[HttpHeaderXRequestedWith] != HttpHeaderXRequestedWithXMLHttpRequest)
        {
            return AjaxRequestValidationResult.XRequestedWithXMLHttpRequestInvalid;
        }

        if (refererValidation == true)
        {
            // Fails when Referer() yields no Uri or when its host differs from GetHostname,
            // ignoring case.
            if (httpRequest.Referer() is not Uri referer || !string.Equals(httpRequest.GetHostname(), referer.Host, StringComparison.OrdinalIgnoreCase))
            {
                return AjaxRequestValidationResult.RefererHostMismatch;
            }
        }

        return AjaxRequestValidationResult.Ok;
    }

    /// <summary>
    /// Performs the same referer comparison as ValidateAjaxRequest, but always, regardless of the
    /// setting; a null request gives false.
    /// </summary>
    public static bool ValidateReferer(this Microsoft.AspNetCore.Http.HttpRequest httpRequest)
    {
        if (httpRequest == null)
        {
            return false;
        }

        if (httpRequest.Referer() is not Uri referer || !string.Equals(httpRequest.GetHostname(), referer.Host, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the absolute URL the client addressed from the forwarded scheme, host and port, or
    /// returns null when no hostname is known.
    /// </summary>
    public static Uri? Uri(this HttpRequest Request)
    {
        var hostname = Request.GetHostname();
        if (string.IsNullOrEmpty(hostname))
        {
            return null;
        }
        var uri = new UriBuilder(
            Request.GetScheme(),
            hostname.Split(':')[0],
            Request.GetPort() ?? -1,
            Request.Path,
            Request.QueryString.ToString()
        ).Uri;
        return uri;
    }

    /// <summary>
    /// -1 stands for "no explicit port", the value UriBuilder takes as the scheme default.
    /// </summary>
    public static int NormalizePort(this HttpRequest request) => request.Host.Port ?? -1;

    [Obsolete("Replace with HasAcceptTypeEventStream")]
    public static bool AcceptTypeEventStream(this HttpRequest request)
    {
        return HasAcceptTypeEventStream(request);
    }

    /// <summary>
    /// This is a substring test, so "text/html, text/event-stream" also matches; several Accept
    /// values are joined by ToString before the test.
    /// </summary>
    public static bool HasAcceptTypeEventStream(this HttpRequest request)
    {
        var accept = request.Headers.ContainsKey(HttpHeaderAccept) ? request.Headers[HttpHeaderAccept].ToString() : null;
        if (string.IsNullOrEmpty(accept))
        {
            return false;
        }

        return accept.Contains("text/event-stream", StringComparison.InvariantCultureIgnoreCase);
    }

    public static RemoteIPModel RemoteIPAddres(this HttpRequest request)
    {
        IPAddress? ip = null;
        string? ipClient;
        bool behindProxy = false;
        // Forwarding headers count only on a connection from this machine, the proxy in front of
        // the site; the last forwarded address is the one that proxy added.
        var connectionAddress = request.HttpContext.Connection.RemoteIpAddress;
        bool trustedProxy = connectionAddress != null && IPAddress.IsLoopback(connectionAddress);
        if (trustedProxy && !string.IsNullOrEmpty(ipClient = request.Headers[HttpHeaderXForwardedFor]))
        {
            if (IPAddress.TryParse(ipClient.Split(',').LastOrDefault()?.Trim() ?? "", out ip))
            {
                behindProxy = true;
                return new RemoteIPModel(ip, behindProxy);
            }
        }
        if (trustedProxy && !string.IsNullOrEmpty(ipClient = request.Headers[HttpHeaderRemoteAddr]))
        {
            if (IPAddress.TryParse(ipClient.Split(',').FirstOrDefault() ?? "", out ip))
            {
                behindProxy = true;
                return new RemoteIPModel(ip, behindProxy);
            }
        }
        // The address stays the connection's own; this header, which the ASP.NET Core Module adds
        // behind IIS, only sets behindProxy.
        if (!string.IsNullOrEmpty(ipClient = request.Headers[HttpHeaderMsAspNetCoreToken]))
        {
            ip = connectionAddress;
            behindProxy = true;
        }
        else
        {
            behindProxy = false;
            ip = connectionAddress;
        }
        return new RemoteIPModel(ip, behindProxy);
    }

    /// <summary>
    /// Returns the first X-Forwarded-Port value when To yields a number, else Host.Port, which is
    /// null when the Host header has no port.
    /// </summary>
    public static int? GetPort(this HttpRequest request)
    {
        if (request?.Headers == null)
        {
            return null;
        }
        var port = request.Headers.ContainsKey(HttpHeaderXForwardedPort) ? request.Headers[HttpHeaderXForwardedPort].FirstOrDefault().To<int?>() : null;
        return port ?? request.Host.Port;
    }
    public static string? GetHostname(this HttpRequest request)
    {
        if (request?.Headers == null)
        {
            return null;
        }
        // Returns the first X-Forwarded-Host value unchanged, port included, and falls back to
        // Host.Host, which never carries a port.
        var hostname = request.Headers.ContainsKey(HttpHeaderXForwardedHost) ? request.Headers[HttpHeaderXForwardedHost].FirstOrDefault() : null;
        return hostname ?? request.Host.Host;
    }

    public static string GetScheme(this HttpRequest request)
    {
        if (request?.Headers == null)
        {
            return null;
        }
        // Returns the first X-Forwarded-Proto value, else the request's own Scheme.
        var scheme = request.Headers.ContainsKey(HttpHeaderXForwardedScheme) ? request.Headers[HttpHeaderXForwardedScheme].FirstOrDefault() : null;
        return scheme ?? request.Scheme;
    }

    /// <summary>
    /// Unlike Uri, this ignores forwarded headers and uses only the request's own scheme, host and
    /// port.
    /// </summary>
    public static string GetSchemaDomain(this HttpRequest request)
    {
        UriBuilder build = new UriBuilder();
        build.Scheme = request.Scheme;
        build.Host = request.Host.Host;
        build.Port = request.Host.Port ?? -1;
        return build.FixDefaultPort().ToString();
    }

}
