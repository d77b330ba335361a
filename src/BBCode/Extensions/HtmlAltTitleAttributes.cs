/*
 * Chooses whether text goes into an HTML alt or title attribute; Unknown is the default.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.BBCode.Extensions
{
    public enum HtmlAltTitleAttributes
    {
        [EnumDefaultValue]
        Unknown,
        Alt,
        Title,
    }
}
