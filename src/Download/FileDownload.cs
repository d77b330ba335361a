/*
 * Download request for a file given by path, with an optional replacement name for the client.
 * GetDownload resolves the path through PathHelpers.FileInfo. If the file exists, it streams
 * through the DownloadRequestBase overloads; otherwise it logs the key and path and answers 404.
 */
using System.IO;

using QuaraNo.Cms.Logging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;

using Microsoft.AspNetCore.Mvc;

namespace QuaraNo.Cms.Download
{
    public class FileDownload : DownloadRequestBase
    {
        private string _file;
        private string _overrideFilename;

        public FileDownload(Common.ISessionContainer session, string Filename) : base(session)
        {
            this._file = Filename;
        }

        public FileDownload(Common.ISessionContainer session, FileInfo file) : this(session, file.FullName) { }
        public FileDownload(Common.ISessionContainer session, FileInfo file, string filename) : this(session, file.FullName)
        {
            this._overrideFilename = filename;
        }

        public virtual bool Inline { get; set; }
        public virtual string Mimetype { get; set; }

        public override string Filename
        {
            get
            {
                // Any non-null override wins, even an empty one. In that case the base GetDownload
                // sees an empty name and falls back to the file name of the path.
                if (this._overrideFilename is object)
                {
                    return this._overrideFilename;
                }

                // For "/data/a/report.pdf" this yields "report.pdf".
                return Path.GetFileName(this._file);
            }
        }

        public override IActionResult GetDownload(CmsOnlineRequestContext requestContext)
        {
            var fi = PathHelpers.FileInfo(this._file);
            if (fi.Exists)
            {
                // The resolved full path is opened, not the path stored at construction.
                return base.GetDownload(requestContext, fi.FullName, Filename, this.Mimetype, this.Inline);
            }
            else
            {
                requestContext.GetService<ApplicationLogging>().Log(nameof(FileDownload), $"Download key {this.Key} file doesn't exist: {fi.FullName}");
                requestContext.Response.StatusCode = StatusCodes.Status404NotFound;
            }

            return null;
        }
    }
}
