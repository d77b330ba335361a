/*
 * Writes file-download headers onto a CmsOnlineRequestContext response. It also holds a
 * case-insensitive pattern that matches user agents with "Android" inside parentheses.
 */
using QuaraNo.Cms.Encryption;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Mimetypes;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

using System.Text.RegularExpressions;

namespace QuaraNo.Cms.Download
{
    public static class CmsOnlineRequestContextExtension
    {
        public static Regex RxAndroidUserAgent = new Regex(@".*[(].*(Android).*[)].*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static void SetHeadersForDownload(this CmsOnlineRequestContext requestContext, string filename, long fileSize, string mimetype, DispositionType dispositionType)
        {
            filename = filename.UnicodeToLatin();
            // The name is tested after UnicodeToLatin runs. If that yields an empty string, no
            // Content-Disposition header is written at all. The disposition enum is formatted by
            // its name, for example "attachment; filename=\"a.pdf\"".
            if (!string.IsNullOrEmpty(filename))
            {
                requestContext.Response.Headers.Append("Content-Disposition", string.Format("{1}; filename=\"{0}\"", filename, dispositionType));
            }

            requestContext.Response.ContentType = string.IsNullOrEmpty(mimetype) ? Application.OctetStream.Mimetype : mimetype;
            // A negative size means the length is unknown, so Content-Length is left out. Zero
            // still writes "Content-Length: 0".
            if (fileSize >= 0)
            {
                requestContext.Response.Headers.Append("Content-Length", fileSize.ToString());
            }
        }
    }
}
