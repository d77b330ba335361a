using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(DomainDnsFields))]
public enum DomainDnsFieldIndex
{
    /// <summary>
    /// ForceDefaultDns defaults to false.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkDomain = 2, /* System.UInt32 Required */
    Dns = 3, /* System.String Required */
    ForceDefaultDns = 4, /* System.Boolean Optional false */
    DateCreated = 5, /* System.DateTime Optional DateTime.Now */
    DateModified = 6, /* System.DateTime Optional DateTime.Now */
}
