/*
 * Builds an action result that streams a file to the client; the result may be null.
 */
using Microsoft.AspNetCore.Mvc;

namespace QuaraNo.Cms.Download
{
    public interface IDownloadRequestActionService
    {
        IActionResult? GetDownload(CmsRequestContext requestContext, Stream stream, string filename, string mimetype, bool inline, string etag);
    }
}
