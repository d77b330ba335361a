using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AccountDomainFields))]
public enum AccountDomainFieldIndex
{
    /// <summary>
    /// Links an account to a domain, one row per pair.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkAccount = 2, /* System.UInt32 Required */
    FkDomain = 3, /* System.UInt32 Required */
}
