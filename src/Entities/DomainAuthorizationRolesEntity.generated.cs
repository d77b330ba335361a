using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(DomainAuthorizationRolesFields))]
public enum DomainAuthorizationRolesFieldIndex
{
    /// <summary>
    /// Ties a role to an authorization within one domain.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkDomain = 2, /* System.UInt32 Required */
    FkAuthorization = 3, /* System.UInt32 Required */
    FkRole = 4, /* System.UInt32 Required */
    DateCreated = 5, /* System.DateTime Optional DateTime.Now */
    DateModified = 6, /* System.DateTime Optional DateTime.Now */
}
