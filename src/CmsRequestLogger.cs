/*
 * Contract for request logging: filling the log, adding session details, cleanup, turning logging
 * off, and a reference id.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms;

public interface CmsRequestLogger
{
	void Set();

	void SetSessionDetails(ISessionContainer session);

	void CleanupLogs(CmsRequestContext requestContext);

	CmsRequestLoggerModel? RequestLog { get; }

	void SetDisableRequestLogging(bool value);

	long GetReferenceId();
}
