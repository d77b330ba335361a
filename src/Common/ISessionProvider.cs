/*
 * Returns the session container for a request, optionally without allowing session updates. It
 * also expires and cleans up sessions and exposes a system account.
 */
namespace QuaraNo.Cms.Common
{
    public interface ISessionProvider
    {
        ISessionContainer Current(CmsRequestContext requestContext);

        ISessionContainer Current(CmsRequestContext requestContext, bool allowSessionUpdate);

        void ExpireSessions(CmsRequestContext requestContext);

        void CleanupSessions(CmsRequestContext requestContext);

        iAccountModel SystemAccount { get; }
    }
}
