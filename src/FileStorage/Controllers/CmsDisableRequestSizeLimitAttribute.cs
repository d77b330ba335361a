/*
 * Attribute that removes the general request size limit from an endpoint and also supplies
 * per-endpoint form options metadata for ASP.NET Core's form reading. Form limits left null keep
 * their defaults.
 */
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;

namespace QuaraNo.Cms.FileStorage.Controllers
{
    public class CmsDisableRequestSizeLimitAttribute : DisableRequestSizeLimitAttribute, IFormOptionsMetadata
    {
        public CmsDisableRequestSizeLimitAttribute()
        {
            // Only the multipart body length is set here, to CmsStartupBase.OneGigabyte. Every
            // other form limit stays null unless set where the attribute is applied.
            MultipartBodyLengthLimit = CmsStartupBase.OneGigabyte;
        }

        public bool? BufferBody { get; set; }

        public int? MemoryBufferThreshold { get; set; }

        public long? BufferBodyLengthLimit { get; set; }

        public int? ValueCountLimit { get; set; }

        public int? KeyLengthLimit { get; set; }

        public int? ValueLengthLimit { get; set; }

        public int? MultipartBoundaryLengthLimit { get; set; }

        public int? MultipartHeadersCountLimit { get; set; }

        public int? MultipartHeadersLengthLimit { get; set; }

        public long? MultipartBodyLengthLimit { get; set; }
    }
}
