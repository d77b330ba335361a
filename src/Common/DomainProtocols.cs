/*
 * Sets which protocols a domain serves; Http is 0 and the default.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    public enum DomainProtocols
    {
        [EnumDefaultValue]
        Http = 0,
        Mixed,
        HttpsOnly,
    }
}
