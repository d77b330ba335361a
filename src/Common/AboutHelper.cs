/*
 * Reports the active session cookie settings, HttpOnly and Secure, for the current request. It
 * gets them by asking the request for its CmsSessionCookieModel session cookie identifier
 * attribute.
 */
using QuaraNo.Cms;
using QuaraNo.Cms.Localization;
using QuaraNo.Cms.Session;
using QuaraNo.Cms.Entities;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.StaticFiles;

using MimeKit;
using QuaraNo.Common.IO;
using QuaraNo.Common;
using Microsoft.AspNetCore.Http;
using LiteDB;

namespace QuaraNo.Cms.Common;

public class AboutCmsSessionCookieModel
{
	public bool? HttpOnlyCookies { get; set; }
	public bool? UseSecureCookie { get; set; }
}

public class AboutHelper
{
	public static AboutCmsSessionCookieModel GetCookieSettings(CmsRequestContext requestContext)
	{
		// If no attribute is found, both reported flags stay null rather than false.
		var activeoptions = requestContext.GetSessionCookieIdentifierAttribute<CmsSessionCookieModel>();
		
		return new AboutCmsSessionCookieModel()
		{
			HttpOnlyCookies = activeoptions?.UseHttpOnlyCookies(requestContext),
			UseSecureCookie = activeoptions?.UseSecureCookies(requestContext),
		};
	}
}
