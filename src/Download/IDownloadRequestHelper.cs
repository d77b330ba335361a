/*
 * Keeps pending download requests by key, with add, lookup per request, remove and cleanup
 * operations.
 */
namespace QuaraNo.Cms.Download
{
    public interface IDownloadRequestHelper
    {
        iDownloadRequest? Peek(CmsRequestContext requestContext, string key);

        void Remove(iDownloadRequest downloadRequest);

        iDownloadRequest Add(iDownloadRequest request);

        void Cleanup();
    }
}
