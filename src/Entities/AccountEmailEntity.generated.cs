using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AccountEmailFields))]
public enum AccountEmailFieldIndex
{
    Id = 1, /* System.UInt32 Required */
    FkAccount = 2, /* System.UInt32 Required */
    /// <summary>
    /// One account can have several email rows; DateVerified is null until the address is verified.
    /// </summary>
    Email = 3, /* System.String Required */
    DateVerified = 4, /* System.DateTime? Optional */
    DateModified = 5, /* System.DateTime Optional DateTime.Now */
}
