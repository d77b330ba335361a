/*
 * Points a UriBuilder at the current request's scheme, host and port, keeps its path and query,
 * and returns the same builder for chaining.
 */
using System;
using Microsoft.AspNetCore.Http;

namespace QuaraNo.Cms.Extensions;

public static class UriBuilderExtensions
{
    public static UriBuilder RewriteTo(this UriBuilder uriBuilder, HttpRequest request)
    {
        uriBuilder.Host = request.Host.Host;
        // When the request has no explicit port, -1 tells UriBuilder to use the scheme's default.
        // FixDefaultPort runs after the scheme is set.
        uriBuilder.Port = request.Host.Port.GetValueOrDefault(-1);
        uriBuilder.Scheme = request.Scheme;
        uriBuilder.FixDefaultPort();
        return uriBuilder;
    }
}
