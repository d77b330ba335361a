/*
 * Builds schema.org Website and Organization data from the current domain's site owner and renders
 * it as JSON-LD script tags. Results are cached at two levels. The first is per request, through
 * the request context's Storage. The second is a process-wide dictionary keyed by domain id, held
 * in CacheMethodOutput objects that list the Domain and DomainDns DateModified fields as
 * dependencies. SiteInfoLdJson keeps its own per-domain cache of the finished HTML, which it fills
 * from SiteInfoLdJsonCache; that method calls CurrentDomainStucturedData on a miss.
 * DefaultPageImage separately chooses a thumbnail for a page.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Text;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Domain;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Extensions;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Common.IO;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Html;

public class StructuredDateCache
{
	public SchemaOrg.Website Website { get; set; }
	public SchemaOrg.Organization Organization { get; set; }
}


public static class RequestHelperExtensions
{
	/// <summary>
	/// Holds one structured-data entry per domain id and is shared by all requests.
	/// </summary>
	private static CacheMethodOutput<ConcurrentDictionary<uint, StructuredDateCache>>
		cacheSiteInfoLdJson = new CacheMethodOutput<ConcurrentDictionary<uint, StructuredDateCache>>
		{
			Dependencies = new List<iEntityField>
			{
				DomainFields.DateModified,
				DomainDnsFields.DateModified,
			},
		};

	public static StructuredDateCache SiteInfoLdJsonCache(this IHtmlHelper htmlHelper)
	{
		var requestContext = htmlHelper.RequestContext();
		return requestContext.SiteInfoLdJsonCache();
	}


	/// <summary>
	/// Returns null when the domain has no site owner. GetOrAdd in SiteInfoLdJsonCache caches that
	/// null for the domain in the same way as a real result.
	/// </summary>
	private static StructuredDateCache CurrentDomainStucturedData(CmsRequestContext requestContext)
	{
		var siteOwner = requestContext.SiteOwner();

		if (siteOwner == null)
		{
			return null;
		}

		var urlHelper = requestContext.UrlHelper();

		var urlHost = urlHelper.Canonical(requestContext, "~/");

		var siteImage = siteOwner.SiteImage(requestContext);
		// The logo is the canonical URL of the owner's site image when that file exists. Otherwise
		// it is the favicon from the domain icon cache, which may be null.
		string iconUrl = siteImage != null && siteImage.Exists
			? urlHelper.Canonical(requestContext, siteImage)
			: requestContext.GetIconsForDomainFromCache()?.Favicon;

		// Only social links that are not null or empty are collected. The Organization gets null
		// when the list is empty, while the Website always receives the list, even an empty one.
		var organizationSocialMediaLinks = new List<string>();
		organizationSocialMediaLinks.AddNotNullOrEmpty(siteOwner.Facebook);
		organizationSocialMediaLinks.AddNotNullOrEmpty(siteOwner.Twitter);
		organizationSocialMediaLinks.AddNotNullOrEmpty(siteOwner.Instagram);
		organizationSocialMediaLinks.AddNotNullOrEmpty(siteOwner.Pinterest);
		organizationSocialMediaLinks.AddNotNullOrEmpty(siteOwner.YouTube);

		// PostalAddress is left null only when city, address and zip code are all empty. If any
		// one of them is filled, all three are written.
		var schemaOrganization = new SchemaOrg.Organization()
		{
			Name = siteOwner.CompanyName,
			Email = siteOwner.Email,
			PostalAddress = string.IsNullOrEmpty(siteOwner.City) && string.IsNullOrEmpty(siteOwner.Address) && string.IsNullOrEmpty(siteOwner.ZipCode)
				? null
				: new SchemaOrg.PostalAddress()
				{
					PostalCode = siteOwner.ZipCode,
					StreetAddress = siteOwner.Address,
					AddressLocality = siteOwner.City,
				},
			Telephone = siteOwner.PhoneNumber,
			Url = urlHost,
			Logo = iconUrl,
			SameAs = organizationSocialMediaLinks.IsEmpty() ? null : organizationSocialMediaLinks,
			Image = urlHost,
		};

		var schemaWebsite = new SchemaOrg.Website()
		{
			Name = siteOwner?.CompanyName,
			AlternateName = siteOwner?.AlternateName,
			Url = urlHost,
			Publisher = siteOwner?.CompanyName,
			PotentialAction = string.IsNullOrEmpty(siteOwner.SearchAction) ? null : new SchemaOrg.SearchPotentialAction()
			{
				Target = PrependSchemaHostname(requestContext, siteOwner.SearchAction),
				QueryInput = new SchemaOrg.QueryInput()
				{
					ValueMaxlength = 100,
					ValueName = "search_term_string",
					ValueRequired = true,
				},
			},
			SameAs = organizationSocialMediaLinks,
		};

		return new StructuredDateCache()
		{
			Website = schemaWebsite,
			Organization = schemaOrganization,
		};
	}

	public static StructuredDateCache SiteInfoLdJsonCache(this CmsRequestContext requestContext)
	{
		// Uses the value already stored for this request if there is one. Otherwise it reads the
		// shared per-domain dictionary, creating an empty dictionary first if none is cached.
		return requestContext.Storage<StructuredDateCache>(() =>
		{
			var record = cacheSiteInfoLdJson.GetObject(() => new ConcurrentDictionary<uint, StructuredDateCache>());
			// Under concurrent requests GetOrAdd may run the factory more than once for a domain,
			// but only one result is stored and returned.
			var val = record.GetOrAdd(requestContext.Domain.Id, (uint fkDomain) =>
			{
				return CurrentDomainStucturedData(requestContext);
			});
			return val;
		});
	}



	private static CacheMethodOutput<ConcurrentDictionary<uint, HtmlString>>
		cacheSiteInfo = new CacheMethodOutput<ConcurrentDictionary<uint, HtmlString>>
		{
			Dependencies = new List<iEntityField>
			{
				DomainFields.DateModified,
				DomainDnsFields.DateModified,
			},
		};

	public static HtmlString SiteInfoLdJson(this IHtmlHelper htmlHelper)
	{
		var requestContext = htmlHelper.RequestContext();
		// This separate cache stores the rendered HTML per domain, so the JSON is serialized at
		// most once per cached dictionary rather than on every request.
		var record = cacheSiteInfo.GetObject(() => new ConcurrentDictionary<uint, HtmlString>());

		var value = record.GetOrAdd(requestContext.Domain.Id, (uint fkDomain) =>
		{
			var siteData = SiteInfoLdJsonCache(requestContext);
			var json = new StringBuilder();

			// A script tag is written only for the parts that exist. When there is no site owner,
			// siteData is null and an empty HtmlString is cached.
			if (siteData?.Website != null)
			{
				json
					.AppendLine("<script type=\"application/ld+json\">")
					.AppendLine(JsonConvert.SerializeObject(siteData.Website))
					.AppendLine("</script>")
					;
			}

			if (siteData?.Organization != null)
			{
				json
					.AppendLine("<script type=\"application/ld+json\">")
					.AppendLine(JsonConvert.SerializeObject(siteData.Organization))
					.AppendLine("</script>")
					;
			}

			return new HtmlString(json.ToString());
		});

		return value;
	}


	/// <summary>
	/// Turns an app-relative search path into an absolute URL. For example,
	/// "~/search?q={search_term_string}" becomes the canonical root URL followed by
	/// "search?q={search_term_string}", and "~" alone becomes the root URL. Empty input, or any
	/// other form, returns null.
	/// </summary>
	public static string PrependSchemaHostname(CmsRequestContext requestContext, string searchAction)
	{
		var urlHelper = requestContext.GetService<IUrlHelper>();

		if (string.IsNullOrEmpty(searchAction))
		{
			return null;
		}

		if (searchAction.StartsWith("~/"))
		{
			return urlHelper.Canonical(requestContext, "~") + searchAction.Substring(2);
		}

		if (searchAction == "~")
		{
			return urlHelper.Canonical(requestContext, "~");
		}

		return null;
	}

	/// <summary>
	/// Uses the page's default media file if it exists, and falls back to the site owner's
	/// DefaultSiteIconPath after normalizing it. Returns null when neither file exists.
	/// </summary>
	public static FileInfo? DefaultPageImage(this SiteOwnerModel siteOwner, Nodes.ViewNodeModel model)
	{
		FileInfo? fileInfo = null;
		string url = null;

		if (model?.DefaultMedia != null)
		{
			fileInfo = model.RequestContext.MediaHelper().FileInfo(model.DefaultMedia);
		}

		if (fileInfo == null || !fileInfo.Exists)
		{
			// The nested if is the only statement this if governs, so the path is read only when a
			// site owner is given.
			if (siteOwner != null)

				if (!string.IsNullOrEmpty(url = siteOwner.DefaultSiteIconPath))
				{
					fileInfo = new FileInfo(PathHelpers.Normalize(url));
				}
		}

		if (fileInfo == null || !fileInfo.Exists)
		{
			return null;
		}

		CmsSettingsHelper cmsSettings = CmsApplicationInfo.Instance.CmsSettings;
		// The thumbnail is scaled outbound to a square whose width and height are both
		// DefaultAvatarSize.
		return fileInfo.Thumbnail(QuaraNo.Common.Imaging.ThumbnailScaling.Outbound, (int)cmsSettings.DefaultAvatarSize, (int)cmsSettings.DefaultAvatarSize);
	}
}
