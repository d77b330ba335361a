/*
 * Extends the match-request service with access to a PortalNodes container.
 */
using System.Collections.Concurrent;

namespace QuaraNo.Cms.Portal;
public interface ICmsPortalNodeService : ICmsPortalNodeMatchRequestService
{
    PortalNodes NodeContainer { get; }
}
