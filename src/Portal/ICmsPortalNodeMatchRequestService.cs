/*
 * Declares one call that takes a request context and a portal node attribute.
 */
namespace QuaraNo.Cms.Portal;

public interface ICmsPortalNodeMatchRequestService
{
    void SetMatchRequest(CmsRequestContext requestContext, ICmsPortalNodeAttribute attribute);
}
