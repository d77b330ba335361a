/*
 * Copies the current account id, or null when there is no account, onto the request's log entry,
 * but only when both the logger and its entry exist.
 */
namespace QuaraNo.Cms
{
    public static class CmsRequestContextRequestLoggerExtensions
    {
        public static void SetAccountOnRequestLog(this CmsRequestContext requestContext)
        {
            var requestLogger = requestContext.RequestLogger;

            if (requestLogger?.RequestLog != null)
                requestLogger.RequestLog.FkAccount = requestContext.Account?.Id;
        }
    }
}
