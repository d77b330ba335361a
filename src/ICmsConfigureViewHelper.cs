/*
 * Hook for adjusting a view helper for one request context.
 */
namespace QuaraNo.Cms;

public interface ICmsConfigureViewHelper
{
	void ConfigureViewHelper(CmsRequestContext requestContext,CmsViewHelper viewHelper);
}
