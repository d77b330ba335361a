/*
 * Shared base for CMS controllers that hold a CmsRequestContext and resolve services from it.
 * Upload handling copies each posted file to a temp file and hands it to the temporary files
 * service. The download handler logs every attempt and turns failures into 400 responses. The
 * autoload helpers wrap a page of data with paging metadata as JSON. RequestStart is taken when
 * the controller is created and is the fallback Hash for pagers that have none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using System.Threading;
using Microsoft.Net.Http.Headers;
using Microsoft.AspNetCore.StaticFiles;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.TemporaryFiles;
using Microsoft.AspNetCore.Http;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Cms.Download;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm.Entities;
using Markdig;
using System.Threading.Channels;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Common.IO;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.ErrorHandling;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.Resources;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Common.Localization;
using Microsoft.Extensions.Primitives;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.Controllers {
	/// <summary>
	/// General extension to be used throughout the application
	/// </summary>
	[Microsoft.AspNetCore.Mvc.IgnoreAntiforgeryToken(Order = 1001)]
	public abstract class CmsRequestContextControllerBase : Controller, ICmsRequestContextController {
		/// <summary>
		/// Set once per controller instance, so every autoload response from that instance gets the
		/// same fallback Hash.
		/// </summary>
		protected virtual DateTime? RequestStart { get; } = DateTime.Now;

		public CmsRequestContextControllerBase(CmsRequestContext requestContext) {
			this.RequestContext = requestContext;
		}

		public virtual CmsRequestContext RequestContext { get; set; }

		protected virtual bool IsRefererCurrentDomain {
			get {
				return this.Request.ValidateReferer();
			}
		}

		public virtual ICmsTemporaryFilesService TemporaryFilesService {
			// Resolved from the request context on each access, not cached.
			get { return this.RequestContext.GetService<ICmsTemporaryFilesService>(); }
		}

		[Obsolete]
		protected virtual string GetRelative(Uri uri) {
			if (uri == null)
				throw new ArgumentNullException();

			string path = this.RequestContext.GetService<CmsApplicationInfo>().WebRootPath;
			string uriPath = uri.AbsolutePath;

			string appUriPath = null;

			if (!string.IsNullOrEmpty(path) && uriPath.StartsWith(path, StringComparison.OrdinalIgnoreCase)) {
				appUriPath = uriPath.Substring(path.Length);
			} else {
				appUriPath = uriPath;
			}

			// Example with web root /site: the path /site/img/a.png becomes /img/a.png and then
			// ~/img/a.png. The path /siteimg becomes img and then ~/img. An exact match leaves an
			// empty string, which becomes ~/.
			if (string.IsNullOrEmpty(appUriPath))
				appUriPath = "~/";
			else if (!string.IsNullOrEmpty(appUriPath) && !appUriPath.StartsWith("/"))
				appUriPath = "~/" + appUriPath;
			else
				appUriPath = "~" + (appUriPath ?? string.Empty);

			return appUriPath;
		}

		[NonAction]
		protected virtual VerboseResponseResult<List<TemporaryUploadedFileModel>> GetUploadResult(EntityHelper entityHelper, ICollection<IFormFile> files, long? maxRequestSize, int thumbnailSize, ThumbnailScaling? scaling, List<FileType> allowedMimetypes, bool normalizeFilename, Microsoft.AspNetCore.Mvc.IUrlHelper url) {
			return this.GetUploadResult(this.RequestContext, entityHelper, files, maxRequestSize, thumbnailSize, scaling, allowedMimetypes, normalizeFilename, url);
		}

		[NonAction]
		protected virtual VerboseResponseResult<List<TemporaryUploadedFileModel>> GetUploadResult(CmsRequestContext requestContext, EntityHelper entityHelper, ICollection<IFormFile> files, long? maxRequestSize, int thumbnailSize, ThumbnailScaling? scaling, List<FileType> allowedMimetypes, bool normalizeFilename, Microsoft.AspNetCore.Mvc.IUrlHelper url) {
			// Square thumbnails: thumbnailSize is passed as both width and height.
			return this.GetUploadResult(requestContext, entityHelper, files, maxRequestSize, thumbnailSize, thumbnailSize, scaling, allowedMimetypes, normalizeFilename, url);
		}

		[NonAction]
		protected virtual VerboseResponseResult<List<TemporaryUploadedFileModel>> GetUploadResult(CmsRequestContext requestContext, EntityHelper entityHelper, ICollection<IFormFile> files, long? maxRequestSize, int thumbnailWidth, int thumbnailHeight, ThumbnailScaling? scaling, List<FileType> allowedMimetypes, bool normalizeFilename, Microsoft.AspNetCore.Mvc.IUrlHelper url) {
			var cancellationToken = this.HttpContext.RequestAborted;
			var result = this.CreateResponse<List<TemporaryUploadedFileModel>>();
			var requestLogger = requestContext.GetService<CmsRequestLogger>();
			
			// Records the number of posted files on the request log when request logging is
			// active.
			if (requestLogger != null && requestLogger.RequestLog != null) {
				requestLogger.RequestLog.Upload = files.Count;
			}

			// Files are processed in order and each one adds exactly one model. A model is marked
			// Failed when its temp copy is missing, so Data lines up with the posted files.
			foreach (var temporaryFile in files) {
				var tempFileModel = new TemporaryUploadedFileModel();

				var file = this.GetFileFromStream(temporaryFile, cancellationToken);

				// Cancellation is checked after each copy, so an aborted request stops the whole
				// upload with RequestCancelledException instead of returning partial results.
				if (cancellationToken.IsCancellationRequested) {
					throw new RequestCancelledException();
				}

				if (file == null || !file.Exists) {
					tempFileModel.State = TemporaryUploadedFileStatus.Failed;
				} else {
					this.TemporaryFilesService.UpdateTempFileModelCreateActivity(requestContext, entityHelper, tempFileModel, file, thumbnailWidth, thumbnailHeight, scaling, allowedMimetypes, temporaryFile.FileName, normalizeFilename);
				}

				(result.Data ?? (result.Data = new())).Add(tempFileModel);
			}

			// Succes only means entries exist; any of them may still be Failed, so callers must
			// check each model's State.
			result.Succes = files.Count > 0 && result.Data != null && !result.Data.IsEmpty();

			return result;
		}

		/// <summary>
		/// The extension comes from the file name. Failing that, it is the first extension
		/// registered for the content type, using octet-stream when no content type is sent.
		/// Failing both, it is tmp.
		/// </summary>
		protected virtual FileInfo GetFileFromStream(IFormFile formFile, CancellationToken cancellationToken) {
			string extension = Path.GetExtension(formFile.FileName);
			if (string.IsNullOrEmpty(extension)) {
				var mimetype = RequestContext.GetService<MimetypeHelper>().FindMimetypeItem(formFile.ContentType ?? Application.OctetStream);
				extension = mimetype?.Extensions.FirstOrDefault() ?? "tmp";
			}

			var ioHelper = this.RequestContext.GetService<IOHelper>();

			var file = new FileInfo(PathHelpers.GetTempFileName(extension));
			using (var stream = new FileStream(file.FullName, FileMode.Create)) {
				// The async copy is waited on synchronously, so the request thread blocks until
				// the file is written.
				formFile.CopyToAsync(stream, cancellationToken).GetAwaiter().GetResult();


			}

			// Refresh makes Exists reflect the file just written, which GetUploadResult checks.
			file.Refresh();

			return file;
		}

		protected virtual VerboseResponseResult CreateResponse() {
			return new VerboseResponseResult();
		}

		protected virtual VerboseResponseResult<T> CreateResponse<T>() {
			return new VerboseResponseResult<T>();
		}

		protected virtual bool IsAjaxRequest {
			get {
				return this.Request.IsAjaxRequest();
			}
		}

		protected virtual void Log(string category, string message, ApplicationLoggingLevel level) {
			this.RequestContext.Logging().Log(this.RequestContext, category, message, level);
		}

		/// <summary>
		/// Only the exception message is logged, not the stack trace.
		/// </summary>
		protected virtual void Log(string category, Exception ex) {
			this.RequestContext.Logging().Log(this.RequestContext, category, ex.Message, ApplicationLoggingLevel.Error);
		}

		[NonAction]
		protected virtual IActionResult DownloadHandler(iDownloadRequest downloadRequest) {
			return this.DownloadHandler(downloadRequest, null);
		}

		[NonAction]
		protected virtual IActionResult DownloadHandler(iDownloadRequest downloadRequest, StringBuilder requestLog) {
			bool isError = false;
			try {
				// A caller-supplied builder is appended to; otherwise a new log starts with a line
				// naming the key, file name and time.
				requestLog ??= new StringBuilder().AppendFormat("Downloading {0} ({1}) at {2}", downloadRequest?.Key ?? "None", downloadRequest?.Filename ?? "unknown", DateTime.Now).AppendLine();

				IActionResult result = null;
				if (downloadRequest == null) {
					requestLog.AppendFormat("File doesnt exist (anymore)").AppendLine();

					// This is caught by the catch below, like every other failure here, so a
					// missing download ends with status 400.
					throw new PageNotFoundException();
				}

				result = downloadRequest.GetDownload((CmsOnlineRequestContext)this.RequestContext);

				// A null download throws nothing, so it falls through to the BadRequest result
				// below and is logged at Error level.
				if (result == null) {
					requestLog.AppendFormat("Download {0} seemed to have failed", downloadRequest.Key);

					isError = true;
				} else {
					requestLog.AppendFormat("Download done {0}", downloadRequest.Key);
					return result;
				}
			} catch (Exception ex) {
				this.RequestContext.GetService<ILogger>()?.LogError(ex.Message, ex);
				isError = true;
				requestLog.AppendFormat("Exception={0}", ex.Message).AppendLine();
				this.Response.StatusCode = (int)System.Net.HttpStatusCode.BadRequest;
			} finally {
				this.Log("Download", requestLog.ToString(), isError ? ApplicationLoggingLevel.Error : ApplicationLoggingLevel.Message);
			}

			return this.BadRequest();
		}

		/// <summary>
		/// The autoload factories start unsuccessful, and the helpers set Succes once data is
		/// attached. AutoloadWithoutEnding builds its result directly, so overriding these
		/// factories does not affect it.
		/// </summary>
		protected virtual AutoloadResponseResult CreateAutoloadResponse() {
			return new AutoloadResponseResult() { Succes = false };
		}

		protected virtual AutoloadResponseResult<T> CreateAutoloadResponse<T>() where T : new() {
			return new AutoloadResponseResult<T>() { Succes = false };
		}

		/// <summary>
		/// Sends the whole list as one final page: Page 1, End true, and PageSize equal to the item
		/// count (0 when empty). Unlike the pager overloads, it does not prepend URLs.
		/// </summary>
		protected virtual IActionResult Autoload<T>(List<T> data) where T : new() {
			var autoloadResult = this.CreateAutoloadResponse<T>();
			autoloadResult.Data = data;
			autoloadResult.Succes = true;
			autoloadResult.End = true;
			autoloadResult.Page = 1;
			autoloadResult.PageSize = (!data.IsEmpty() ? (uint)(data.Count()) : 0);

			return this.Json(autoloadResult);
		}

		protected virtual IActionResult Autoload<T>(IEnumerable<T> data, iPagerModel pager) where T : new() {
			if (pager == null) {
				// This overload requires a pager; a null pager is an invalid request.
				throw new InvalidRequestException();
			}
                          			
			var autoloadResult = this.CreateAutoloadResponse<T>();
			autoloadResult.Data = data;
			autoloadResult.Succes = true;
			autoloadResult.Page = pager.Page;
			autoloadResult.PageSize = pager.PageSize;
			autoloadResult.Hash = pager.Hash ?? this.RequestStart;

			if (!autoloadResult.Data.IsEmpty()) {
				autoloadResult.Data.PrependUrls(this.Url);
			}

			// A short page marks the end: with PageSize 20, a page of 20 items gives End false and
			// a page of 7 gives End true. An empty page always ends.
			autoloadResult.End = autoloadResult.Data.IsEmpty() || autoloadResult.Data.Count() < pager.PageSize;
			return this.Json(autoloadResult);
		}

		/// <summary>
		/// Like the pager overload, but a null pager is allowed and makes the data a single final
		/// page without URL prepending; formData is also echoed back to the client.
		/// </summary>
		protected virtual IActionResult Autoload<T>(IEnumerable<T> data, iPagerModel pager, object formData) where T : new() {
			var autoloadResult = this.CreateAutoloadResponse<T>();
			autoloadResult.Data = data;
			autoloadResult.Succes = true;
			autoloadResult.End = true;
			autoloadResult.FormData = formData;

			if (pager != null) {
				autoloadResult.Page = pager.Page;
				autoloadResult.PageSize = pager.PageSize;
				autoloadResult.Hash = pager.Hash ?? this.RequestStart;

				if (!autoloadResult.Data.IsEmpty()) {
					autoloadResult.Data.PrependUrls(this.Url);
				}

			} else {
				autoloadResult.Page = 1;
				autoloadResult.PageSize = (!data.IsEmpty() ? (uint)(data.Count()) : 0);
			}

			// A null pager always ends the list; otherwise the same short-page rule applies.
			autoloadResult.End = pager == null || autoloadResult.Data.IsEmpty() || autoloadResult.Data.Count() < pager.PageSize;
			return this.Json(autoloadResult);
		}

		/// <summary>
		/// Ends only on an empty page, so the client keeps asking for pages until one comes back
		/// empty, even after a short one. Succes is false when data is null.
		/// </summary>
		protected virtual IActionResult AutoloadWithoutEnding<T>(IEnumerable<T> data, iPagerModel pager) where T : new() {
			if (pager == null) {
				throw new InvalidRequestException();
			}
			
			AutoloadResponseResult<T> autoloadResult = new AutoloadResponseResult<T>();
			autoloadResult.Succes = false;
			autoloadResult.Data = data;
			autoloadResult.Succes = data != null;
			autoloadResult.Page = pager.Page;
			autoloadResult.PageSize = pager.PageSize;
			autoloadResult.End = data.IsEmpty();
			autoloadResult.Hash = pager.Hash ?? this.RequestStart;

			if (!data.IsEmpty()) {
				data.PrependUrls(this.Url);
			}

			return this.Json(autoloadResult);
		}

		/// <summary>
		/// Resolved from the HTTP request services rather than the CmsRequestContext; GetService
		/// returns null when none is registered.
		/// </summary>
		protected virtual IViewRenderService GetRenderService() {
			return this.HttpContext.RequestServices.GetService<IViewRenderService>();
		}
	}
}
