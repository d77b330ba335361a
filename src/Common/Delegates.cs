/*
 * Callback signatures for CMS events, taking no arguments, a request context, or a session id.
 */
namespace QuaraNo.Cms.Common
{
    public delegate void CmsEventDelegate();

    public delegate void CmsMaintenanceDelegate(CmsRequestContext requestContext);

    public delegate void CmsRequestContextDelegate(CmsRequestContext requestContext);

    public delegate void CmsSessionDelegate(uint SessionID);
}
