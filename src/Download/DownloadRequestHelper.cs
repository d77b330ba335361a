/*
 * Keeps download requests in memory, keyed by their Key, for the lifetime of this helper instance.
 * Add registers a request, and Peek hands it back only to the owning session and only before it
 * expires. Cleanup drops expired entries and disposes them, whereas Remove only unregisters. All
 * of these share one thread-safe dictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuaraNo.Cms.Download
{
    public class DownloadRequestHelper : IDownloadRequestHelper
    {
        /// <summary>
        /// Fallback lifetime in seconds, passed to IsValid. A request's own nonzero Timeout
        /// overrides it. Created at t with Timeout 0, a request stays valid until t+60s; with
        /// Timeout 300, until t+300s.
        /// </summary>
        private int _timeout = 60;
        private ConcurrentDictionary<string, iDownloadRequest> _downloads = new ConcurrentDictionary<string, iDownloadRequest>();

        public virtual iDownloadRequest Peek(CmsRequestContext requestContext, string key)
        {
            var d = GetItem(requestContext, key);
            // A request created without a session has no SessionID, so any session may fetch it.
            if (d != null && (!d.SessionID.HasValue || d.SessionID == requestContext.Session.SessionId) && d.IsValid(_timeout))
            {
                return d;
            }

            return null;
        }

        protected virtual iDownloadRequest GetItem(CmsRequestContext requestContext, string key)
        {
            if (!_downloads.ContainsKey(key))
            {
                return null;
            }

            return _downloads[key];
        }

        public virtual void Remove(iDownloadRequest downloadRequest)
        {
            _downloads.TryRemove(downloadRequest.Key, out downloadRequest);
        }

        public virtual iDownloadRequest Add(iDownloadRequest request)
        {
            // A duplicate key leaves the existing entry in place and returns null.
            if (!_downloads.TryAdd(request.Key, request))
            {
                return null;
            }

            return request;
        }

        /// <summary>
        /// Clears downloads that are no more needed
        /// </summary>
        public virtual void Cleanup()
        {
            iDownloadRequest i;
            // Expired entries are copied to a list first, so removing them does not disturb the
            // enumeration.
            foreach (var d in _downloads.Where(d => !d.Value.IsValid(_timeout)).ToList())
            {
                _downloads.TryRemove(d.Key, out i);
                d.Value.Dispose();
            }
        }
    }
}
