/*
 * Download served from an in-memory stream passed to the constructor, with a settable mimetype and
 * inline flag.
 */
using Microsoft.AspNetCore.Mvc;
using System.IO;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Download
{
    public class MemoryStreamDownload : DownloadRequestBase
    {
        private MemoryStream _stream;
        private string _filename;

        public MemoryStreamDownload(ISessionContainer session, string Filename, MemoryStream stream)
            : base(session)
        {
            _filename = Filename;
            _stream = stream;
        }


        public override string Filename
        {
            get
            {
                // Only the file name part is sent, so "exports/report.csv" gives "report.csv".
                return Path.GetFileName(_filename);
            }
        }

        public virtual bool Inline { get; set; }
        public virtual string Mimetype { get; set; }

        public override IActionResult GetDownload(CmsOnlineRequestContext requestContext)
        {
            if(_stream!=null)
            {
                // Rewinds the stream so data already written or read is sent from the start; a
                // null stream gets a 404 status and a null result.
                _stream.Position = 0;
                return base.GetDownload(requestContext, _stream, Filename, Mimetype, Inline);
            }
            requestContext.Response.StatusCode = StatusCodes.Status404NotFound;
            return null;
        }
    }
}
