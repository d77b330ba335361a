/*
 * Exposes the session provider and returns the current session container for a request, optionally
 * with a flag for whether the session may be updated.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Encryption;
using System.Text.Json;

namespace QuaraNo.Cms.Session;
public interface ISessionHelper
{
    ISessionProvider SessionProvider { get; }
    ISessionContainer Current(CmsRequestContext requestContext);
    ISessionContainer Current(CmsRequestContext requestContext, bool allowSessionUpdate);
}
