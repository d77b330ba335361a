using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using System;
using System.IO;
using System.Net.Mime;
using System.Threading;

using QuaraNo.Cms.Common;
using QuaraNo.Cms.Encryption;
using QuaraNo.Common.Mimetypes;


namespace QuaraNo.Cms.Download
{
    /// <summary>
    /// Shared base for download requests kept between requests; each is found by Key and may be
    /// tied to a session.
    /// </summary>
    public abstract class DownloadRequestBase : iDownloadRequest, IDisposable
    {
        protected int _Progress;
        protected int _Counter;
        protected bool _isReady;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="session"></param>
        public DownloadRequestBase(ISessionContainer session)
        {
            // Zero means "use the timeout the caller passes to IsValid".
            this.Timeout = 0; // default
            // A null session leaves SessionID empty, and DownloadRequestHelper.Peek then lets any
            // session fetch the download.
            this.SessionID = session?.SessionId;
            this.Created = DateTime.Now;
            // Key is the tick count in hex followed by the thread id as 4 hex digits; two requests
            // on the same thread within the same tick get the same key, and Add rejects the
            // second.
            this.Key = $"{DateTime.Now.Ticks:X}{System.Threading.Thread.CurrentThread.ManagedThreadId:X4}";
            this.Filename = "";
        }

        /// <summary>
        /// A nonzero timeoutSeconds replaces the helper's default for this request.
        /// </summary>
        public DownloadRequestBase(ISessionContainer session, int timeoutSeconds) : this(session)
        {
            this.Timeout = timeoutSeconds;
        }

        /// <summary>
        /// Default Dispose
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Gets the filename of the file, when download is ready
        /// </summary>
        public virtual string Filename { get; protected set; }

        /// <summary>
        /// Gets the entity of the file, when download is ready
        /// </summary>
        public virtual string ETag { get; protected set; }

        /// <summary>
        /// Gets the file key used to identify the download
        /// </summary>
        public virtual string Key { get; protected set; }

        /// <summary>
        /// Gets the SessionId belonging to the download request
        /// </summary>
        public virtual uint? SessionID { get; private set; }

        /// <summary>
        /// Gets the creation time of this download request
        /// </summary>
        public virtual DateTime Created { get; private set; }

        /// <summary>
        /// Gets the timeout request since created
        /// </summary>
        public virtual int Timeout { get; private set; }

        /// <summary>
        /// Sets the vaulue of the timeout
        /// </summary>
        /// <param name="timeoutInSeconds"></param>
        public virtual void SetTimeout(int timeoutInSeconds)
        {
            // Zero switches the request back to the caller's default timeout.
            this.Timeout = timeoutInSeconds;
        }

        /// <summary>
        /// Checks if the download request is valid with timeout
        /// </summary>
        /// <param name="timeout">Seconds to be added to Created Datetime</param>
        /// <returns>True if the request is still valid</returns>
        public virtual bool IsValid(int timeout)
        {
            // Example: Created at 10:00:00 with Timeout 0 and timeout 60 stays valid until
            // 10:01:00.
            return this.Created.AddSeconds(this.Timeout == 0 ? timeout : this.Timeout) > DateTime.Now;
        }

        /// <summary>
        /// Gets the progress of the download, which is number between 0 and 100.
        /// -1 equals failed
        /// </summary>
        public virtual int Progress
        {
            get { return this._Progress; }
        }

        /// <summary>
        /// Gets the counter of how many times the an request with atempt to get content
        /// </summary>
        public virtual int Counter
        {
            get { return this._Counter; }
        }

        /// <summary>
        /// Gets a value indicating if the file is ready
        /// </summary>
        public virtual bool IsReady
        {
            get
            {
                // A request marked ready stays ready, whatever the progress is.
                if (this._isReady) return true;

                switch (this._Progress)
                {
                    // A failed download makes IsReady throw rather than return false; callers
                    // polling it must catch.
                    case -1: throw new Exception("Failed");
                    case 100: return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the downlaod to client
        /// </summary>
        /// <returns></returns>
        public abstract IActionResult GetDownload(CmsOnlineRequestContext requestHelper);

        /// <summary>
        /// Without a filename, the name is taken from the file path.
        /// </summary>
        public virtual IActionResult GetDownload(CmsRequestContext requestContext, string FilePath, string Mimetype)
        {
            return GetDownload(requestContext, FilePath, null, Mimetype);
        }

        public virtual IActionResult GetDownload(CmsRequestContext requestContext, string filePath, string filename, string mimetype)
        {
            return GetDownload(requestContext, filePath, filename, mimetype, false);
        }

        public virtual IActionResult GetDownload(CmsRequestContext requestContext, string filePath, string filename, string mimetype, bool inline)
        {
            // Without a given name the download uses the name of the file on disk.
            if (string.IsNullOrEmpty(filename))
            {
                filename = System.IO.Path.GetFileName(filePath);
            }

            // The file stream is opened here and handed to the result, which reads it later.
            return GetDownload(requestContext, File.OpenRead(filePath), filename, mimetype, inline);
        }

        /// <summary>
        /// Rewinds the stream, because one just written to stands at its end and would send
        /// nothing.
        /// </summary>
        public virtual IActionResult GetDownload(CmsRequestContext requestContext, MemoryStream memoryStream, string filename, string mimetype)
        {
            // this makes sure that we have a readable memoryStream
            memoryStream.Position = 0;

            return GetDownload(requestContext, memoryStream, filename, mimetype, false);
        }

        /// <summary>
        /// All overloads end here; the result decides the stored progress.
        /// </summary>
        public virtual IActionResult GetDownload(CmsRequestContext requestContext, Stream stream, string filename, string mimetype, bool inline)
        {
            var action = requestContext.GetService<IDownloadRequestActionService>();
            var result = action.GetDownload(requestContext, stream, filename, mimetype, inline, ETag);

            // Null from the action service marks the download as failed, so IsReady throws
            // afterwards.
            _Progress = result != null ? 100 : -1;

            return result;
        }
    }
}
