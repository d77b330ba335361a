/*
 * Response shapes for paged autoload lists. The plain variant carries only sorting and an end
 * flag. The generic variant adds the data page, page number, page size and a Hash timestamp that
 * is serialized through EncryptedSerializer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Models;

namespace QuaraNo.Cms.Controllers {
	public class AutoloadResponseResult : VerboseResponseResult {
		public string Sorting { get; set; }
		public bool? End { get; set; }
	}

	public class AutoloadResponseResult<T> : VerboseResponseResult<IEnumerable<T>> {
		public string Sorting { get; set; }
		public bool? End { get; set; }
		public uint? Page { get; set; }
		public uint? PageSize { get; set; }

		[JsonConverter(typeof(EncryptedSerializer))]
		public DateTime? Hash { get; set; }

		/// <summary>
		/// Rewrites URLs in the data only for a successful response with data; failed or empty
		/// responses are left untouched.
		/// </summary>
		public void PrependUrls(Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper) {
			if (this.Data == null || !this.Succes) {
				return;
			}

			this.Data.PrependUrls(urlHelper);
		}
	}
}
