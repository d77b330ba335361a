/*
 * Extends the request context with the ASP.NET Core HTTP context, request and response, plus Ajax
 * and HTTPS flags.
 */
using Microsoft.AspNetCore.Http;

namespace QuaraNo.Cms;

public interface CmsOnlineRequestContext: CmsRequestContext
{
	HttpContext Context { get; }

	HttpRequest Request { get; }
	
	HttpResponse Response { get; }

	bool IsAjaxRequest { get; }

	bool IsHttps { get; }

}
