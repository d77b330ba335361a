/*
 * Builds the MVC result that streams a download to the client. It reaches the live HttpContext
 * through the IHttpContextAccessor registered in the request context's services. It adds
 * Content-Disposition, nosniff and optional ETag headers, then wraps the stream in a
 * FileStreamResult. DownloadRequestBase calls this service and treats a null return as failure,
 * setting its progress to -1.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net.Mime;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Download
{
    /// <summary>
    /// Implementation that able to handle downloads from the CmsRequestContext
    /// </summary>
    public class DownloadRequestActionService : IDownloadRequestActionService
    {
        /// <summary>
        /// Reference to Logger
        /// </summary>
        public readonly ILogger Logger;

        /// <summary>
        /// Contstructor
        /// </summary>
        /// <param name="logger"></param>
        public DownloadRequestActionService(ILogger<DownloadRequestActionService> logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// Stream the output to client
        /// </summary>
        /// <returns></returns>
        public virtual IActionResult GetDownload(CmsRequestContext requestContext, Stream stream, string filename, string mimetype, bool inline, string etag)
        {
            // Either a missing accessor service or a missing current context ends in the exception
            // below, before any header is written.
            var httpContext = requestContext.GetService<IHttpContextAccessor>()?.HttpContext;

            if (httpContext == null)
            {
                throw new Exception($"HttpContext is missing");
            }

            var cr = httpContext.Response;

            try
            {
                if (string.IsNullOrEmpty(mimetype))
                {
                    mimetype = Application.OctetStream;
                }

                // ContentDisposition formats the file name and the inline/attachment choice into
                // the header text. EscapeNewline is applied to that text before it is appended.
                cr.Headers.Append("Content-Disposition", new ContentDisposition() { FileName = filename, Inline = inline }.ToString().EscapeNewline());
                cr.Headers.Append("X-Content-Type-Options", "nosniff");
                if (!string.IsNullOrEmpty(etag))
                {
                    cr.Headers.Append("ETag", etag);
                }

                return new FileStreamResult(stream, mimetype);
            }
            catch (Exception exc)
            {
                // Any failure while building the headers is logged and turned into a 500 status.
                // The method then returns null instead of a result.
                Logger.LogError(exc, exc.Message);
                cr.StatusCode = StatusCodes.Status500InternalServerError;
            }

            return null;
        }
    }
}
