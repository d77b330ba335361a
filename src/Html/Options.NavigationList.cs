/*
 * Flag options for navigation lists; each is a distinct power of two, so ForceTitle |
 * EmbedInWrapper is 48.
 */
using System;

namespace QuaraNo.Cms.Html;

[Flags]
public enum NavigationListOptions
{
    AbsolutePathToTargetNew = 1,
    HideNodesNoIndex = 2,
    AddItemCountClass = 4,
    NoAuthorizationCheck = 8,
    ForceTitle = 16,
    EmbedInWrapper = 32,
    PrependIcon = 64,
    RedirectNodeTargetnew = 128,
    DontFollowProfilesInline = 256,
}
