/*
 * A keyed, disposable download tied to a session. It carries progress, readiness and a timeout
 * check, plus the action result that serves the file.
 */
using Microsoft.AspNetCore.Mvc;

namespace QuaraNo.Cms.Download
{
    public interface iDownloadRequest : IDisposable
    {
        string Key { get; }
        uint? SessionID { get; }
        DateTime Created { get; }

        IActionResult GetDownload(CmsOnlineRequestContext requestHelper);
        bool IsReady { get; }
        int Progress { get; }
        int Timeout { get; }
        bool IsValid(int timeout);
        string? Filename { get; }
    }
}
