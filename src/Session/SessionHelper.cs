/*
 * Thin front for whichever ISessionProvider is injected: both Current overloads pass straight
 * through to it, so loading, validation and cookie handling all happen in the provider.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session;

public class SessionHelper : ISessionHelper
{
    public readonly ISessionProvider SessionProviderCurrent;

    public SessionHelper(ISessionProvider sessionProvider)
    {
        SessionProviderCurrent = sessionProvider;
    }

    public virtual ISessionProvider SessionProvider => SessionProviderCurrent;

    public virtual ISessionContainer Current(CmsRequestContext requestContext) => SessionProviderCurrent.Current(requestContext);

    public virtual ISessionContainer Current(CmsRequestContext requestContext, bool allowSessionUpdate) => SessionProviderCurrent.Current(requestContext, allowSessionUpdate);
}
