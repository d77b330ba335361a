/*
 * Sets whether a domain hosts content or redirects; Hosted is the default.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    public enum DomainRole
    {
        [EnumDefaultValue]
        Hosted = 0,
        Redirect,
    }
}
