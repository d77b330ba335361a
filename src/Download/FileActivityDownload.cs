/*
 * Download request for a file tied to an activity. After the file response is set up, the
 * activity's progress is set to 100 and saved. The stream work is delegated to the
 * DownloadRequestBase overload that takes a path, file name, mimetype and inline flag.
 */
using Microsoft.AspNetCore.Mvc;

using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Common.Mimetypes;
using System.IO;

namespace QuaraNo.Cms.Download
{
    /// <summary>
    /// Specific DownloadRequest designed to create a download for an Activities.
    /// </summary>
    public class FileActivityDownload : DownloadRequestBase
    {
        private string _filename;
        private FileInfo _file;
        private iActivity _activity;

        public FileActivityDownload(ISessionContainer session, FileInfo file, string filename, iActivity activity) : base(session)
        {
            this.Inline = false;
            this._file = file;
            this._activity = activity;
            this._filename = filename;
        }

        public bool Inline { get; set; }

        public override string Filename
        {
            // A null override name falls back to the file's own name on disk.
            get { return this._filename ?? this._file.Name; }
        }

        public FileType Mimetype { get; set; }

        public override IActionResult GetDownload(CmsOnlineRequestContext requestContext)
        {
            requestContext.GetService<ApplicationLogging>().Log("FileActivityDownload", $"{this.Filename} is being downloaden (Fullname={_file.FullName})");
            if (_file.Exists)
            {
                // Without a FileType, a null mimetype is passed on. The action service then
                // answers with application/octet-stream.
                var Result = base.GetDownload(requestContext, this._file.FullName, this.Filename, this.Mimetype is object ? this.Mimetype.Mimetype : null, this.Inline);

                // The activity is updated once the result object exists, not after the client has
                // received the bytes.
                this._activity.Progress = 100;
                this._activity.Save(requestContext);

                return Result;
            }
            else
            {
                // When the file is missing, the response is a 404 with a null result, and the
                // activity is left untouched.
                requestContext.Response.StatusCode = StatusCodes.Status404NotFound;
            }

            return null;
        }


    }
}
