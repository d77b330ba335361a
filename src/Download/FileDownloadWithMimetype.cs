/*
 * Download of a file by path that hands a mimetype, inline flag and optional display name to the
 * base download. The path given to the constructors is checked only when the download is served.
 */
using Microsoft.AspNetCore.Mvc;
using System.IO;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.IO;

namespace QuaraNo.Cms.Download
{    
    public class FileDownloadWithMimetype : FileDownload
    {
        private string _file;
        private string _overrideFilename;

        public FileDownloadWithMimetype(ISessionContainer session, string Filename)
            : base(session, Filename)
        {
            _file = Filename;
        }
        public FileDownloadWithMimetype(ISessionContainer session, FileInfo file)
            : this(session, file.FullName)
        { }
        public FileDownloadWithMimetype(ISessionContainer session, FileInfo file, string filename)
            : this(session, file.FullName)
        {
            _overrideFilename = filename;
        }


        public override string Filename
        {
            get
            {
                // A name given to the third constructor replaces the base class filename.
                return _overrideFilename ?? base.Filename;
            }
        }

        public override IActionResult GetDownload(CmsOnlineRequestContext requestContext)
        {
            var tempFile = PathHelpers.FileInfo(_file);
            if (tempFile.Exists)
                return GetDownload(requestContext, tempFile.FullName, this.Filename, this.Mimetype, this.Inline);
            
            // For a missing file, the response status is set to 404, a log line with the download
            // key and path is written when logging is available, and null is returned.
            requestContext.Response.StatusCode = StatusCodes.Status404NotFound;
            requestContext.GetService<ApplicationLogging>()?.Log("FileDownload", "Download key " + this.Key + " file doesn't exist: " + tempFile.FullName);
            return null;
        }
    }
}
