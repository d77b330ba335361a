/*
 * Class attribute that describes a session cookie and builds its CookieOptions for a request.
 * CreateOptions sets the path, SameSite and a domain chosen by application profile. It then sets a
 * lifetime from DeterminePersistentTimeout, HttpOnly from the attribute flag, and Secure only when
 * the settings, the attribute and HttpsValidation all agree. Both Secure helpers run through the
 * settings overload, so overriding that overload changes both paths.
 */
using System;

using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.Session;
using QuaraNo.Common;

using Microsoft.AspNetCore.Http;

namespace QuaraNo.Cms.Common;

[AttributeUsage(AttributeTargets.Class)]
public class SessionCookieIdentifierAttribute : Attribute, ISessionCookieIdentifierAttribute
{
	public const int OneDayInSeconds = 60 * 60 * 24;
	public virtual string Key { get; set; } = "Key";
	public virtual SameSiteMode? SameSite { get; set; } = SameSiteMode.Strict;
	/// <summary>
	/// Counted in days; zero or below hands the lifetime decision to the domain and the settings.
	/// </summary>
	public virtual int PersistentTimeout { get; set; } = -1;

	public SessionCookieIdentifierAttribute()
	{
	}

	public SessionCookieIdentifierAttribute(string key)
	{
		Key = key;
	}

	public SessionCookieIdentifierAttribute(string key, bool useHttpOnlyCookie, bool useSecureCookies)
		: this(key)
	{
		HttpOnlyCookie = useHttpOnlyCookie;
		SecureCookie = useSecureCookies;
	}

	public virtual bool HttpOnlyCookie { get; protected set; }
	public virtual bool SecureCookie { get; protected set; }
	public virtual bool UseJwt { get; set; }
	public virtual bool Prefix { get; set; }

	public virtual string GetCookieID(CmsRequestContext requestContext)
	{
		return Key;
	}

	/// <summary>
	/// HttpOnly follows the attribute flag and does not depend on the transport.
	/// </summary>
	public virtual bool UseHttpOnlyCookies(CmsRequestContext requestContext)
	{
		return HttpOnlyCookie;
	}

	public virtual bool UseSecureCookies(CmsRequestContext requestContext)
	{
		return UseSecureCookies(requestContext, requestContext.Settings());
	}

	public virtual bool UseSecureCookies(CmsRequestContext requestContext, CmsSettingsHelper settings)
	{
		// For example, with CookieSecured and SecureCookie both true but the domain set to plain
		// Http, HttpsValidation returns false and the cookie is not marked Secure.
		return settings.CookieSecured && SecureCookie && HttpsValidation(requestContext);
	}

	public virtual bool HttpsValidation(CmsRequestContext requestContext)
	{
		// Http never counts as secure, HttpsOnly needs evidence from the request, and any other
		// protocol value is treated as secure.
		switch (requestContext.Domain.Protocols.GetValueOrDefault())
		{
			case DomainProtocols.Http:
				return false;

			case DomainProtocols.HttpsOnly:
				// Any one of these is enough: a proxy, an HTTPS protocol from request validation,
				// or an https scheme on an online request.
				var validate = requestContext.ValidateRequest();

				if (validate.BehindProxy)
					return true;

				if (validate.Protocol == HttpProtocols.Https)
					return true;

				if (requestContext is CmsOnlineRequestContext onlineContext)
				{
					if (onlineContext.Request.Scheme.To<HttpProtocols?>() == HttpProtocols.Https)
						return true;
				}

				return false;

			default:
				return true;
		}
	}

	public virtual int DeterminePersistentTimeout(CmsRequestContext requestContext, CmsSettingsHelper settingsHelper)
	{
		// Configured days win, then the domain's days, then the settings' SessionTimeout taken as
		// seconds, then one day. For example, PersistentTimeout 2 gives 2 * 86400 = 172800
		// seconds, while -1 falls through to the domain.
		return DaysToSeconds(PersistentTimeout <= 0 ? null : PersistentTimeout)
			?? DaysToSeconds(requestContext.Domain.CookiePersistentTimeout)
			?? settingsHelper.SessionTimeout
			?? OneDayInSeconds;
	}

	public virtual CookieOptions CreateOptions(CmsRequestContext requestContext)
	{
		var options = new CookieOptions()
		{
			Path = "/",
			SameSite = SameSite ?? SameSiteMode.Unspecified,
		};

		// Development does not redirect to the domain's host, so it uses the host that was
		// requested and the cookie matches the address the browser used.
		switch (requestContext.ApplicationInfo().ApplicationProfile)
		{
			case CmsApplicationProfile.Development:
				options.Domain = requestContext.GetService<ICmsDomainContext>()?.RequestedHostname ?? (requestContext as CmsOnlineRequestContext)?.Request?.Host.Host;
				break;

			default:
				options.Domain = requestContext.DomainDns.Dns;
				break;
		}

		var settings = requestContext.Settings();
		var n = DeterminePersistentTimeout(requestContext, settings);

		// A zero or negative result sets neither MaxAge nor Expires, so the browser treats the
		// cookie as a session cookie.
		if (n > 0)
		{
			options.MaxAge = TimeSpan.FromSeconds((double)n);
			options.Expires = DateTimeOffset.Now.AddSeconds((double)n);
		}

		// HttpOnly and Secure are decided independently; each keeps its default when not granted.
		if (UseHttpOnlyCookies(requestContext))
		{
			options.HttpOnly = true;
		}

		// Always assigned, so a false result overrides any earlier value.
		options.Secure = UseSecureCookies(requestContext, settings);

		return options;
	}

	protected virtual int? DaysToSeconds(int? days)
	{
		if (days == null)
			return null;

		return days.Value * OneDayInSeconds;
	}
}
