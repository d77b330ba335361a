/*
 * Exposes the current CmsRequestContext to Razor views as an extension method on IHtmlHelper, so
 * views reach it without injecting it themselves.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Models;
using QuaraNo.Common;
using QuaraNo.Common.Html;
using QuaraNo.Common.Context;
using QuaraNo.Common.IO;
using QuaraNo.Common.Uri;
using QuaraNo.Orm;




// ReSharper disable once CheckNamespace - IHtmlHelper extensions needs this namespace to be available.
namespace QuaraNo.Cms.Html
{
	public static class CmsRequestContextHtmlHelperExtensions
	{
		/// <summary>
		/// Each call resolves the context anew through the helper's GetService call and returns it
		/// without caching.
		/// </summary>
		public static CmsRequestContext RequestContext(this IHtmlHelper htmlHelper)
		{
			return htmlHelper.GetService<CmsRequestContext>();
		}
	}
}
