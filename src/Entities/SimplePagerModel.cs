/*
 * Paging request with a nullable page and page size, plus a DateTime Hash that is serialized
 * through EncryptedSerializer.
 */
using System;
using Newtonsoft.Json;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Entities
{
	public class SimplePagerModel : iPagerModel
    {
		public uint? Page { get; set; }
		public uint? PageSize { get; set; }

		[JsonConverter(typeof(EncryptedSerializer))]
		public DateTime? Hash { get; set; }
    }
}
