using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AccountAuthorizationFields))]
public enum AccountAuthorizationFieldIndex
{
    /// <summary>
    /// Links an account to an authorization. Field numbers must match the ORM field list.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkAccount = 2, /* System.UInt32 Required */
    FkAuthentication = 3, /* System.UInt32 Required */
    DateCreated = 4, /* System.DateTime? Optional */
    /// <summary>
    /// DateModified is filled with the time of the save when it is not given.
    /// </summary>
    DateModified = 5, /* System.DateTime Optional DateTime.Now */
}
