/*
 * Lists internal navigation list attribute kinds, with Unknown as the default.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.Html;

internal enum NavigationListAttribute
{
    [EnumDefaultValue]
    Unknown = 0,
    Class = 1,
    Style = 2,
}
