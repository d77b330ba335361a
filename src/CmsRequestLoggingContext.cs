/*
 * Exposes an optional request logger, so callers must check for null.
 */
namespace QuaraNo.Cms;

public interface CmsRequestLoggingContext
{
	CmsRequestLogger? RequestLogger { get; }
}
