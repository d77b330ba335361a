/*
 * Moves a URI to another scheme, host and port while UriBuilder keeps its path, query and
 * fragment. Every overload ends in the string and int version, which finishes with FixDefaultPort.
 */
namespace System;

public static class CmsUriExtensions
{

    public static Uri RewriteTo(this Uri uri, Microsoft.AspNetCore.Http.HttpContext context)
    {
        return RewriteTo(uri, context.Request);
    }

    public static Uri RewriteTo(this Uri uri, Microsoft.AspNetCore.Http.HttpRequest request)
    {
        return RewriteTo(
            uri,
            request.Scheme,
            request.Host.Host,
            request.Host.Port ?? -1
        );

    }

    public static Uri RewriteTo(this Uri uri, Uri request)
    {
        return RewriteTo(
            uri,
            request.Scheme,
            request.Host,
            request.Port
        );
    }

    public static Uri RewriteTo(this Uri uri, string scheme, string hostname, int port)
    {
        var build = new UriBuilder(uri);
        build.Scheme = scheme;
        build.Host = hostname;
        build.Port = port;
        return build.FixDefaultPort().Uri;
    }

    public static Uri RewriteTo(this Uri uri, QuaraNo.Cms.Requests.ICmsDomainContext domainContext)
    {
        return RewriteTo(
            uri,
            domainContext.RequestedScheme,
            domainContext.RequestedHostname,
            domainContext.RequestedPort ?? 0
        );
    }
}
