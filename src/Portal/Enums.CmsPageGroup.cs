/*
 * Lists the groups of portal pages; the numbers skip, with Logging at 10 and Testing at 99.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.Portal;

public enum CmsPageGroup
{
    Account = 1,

    Cms = 2,
    Custom = 3,

    Logging = 10,

    Testing = 99,
}
