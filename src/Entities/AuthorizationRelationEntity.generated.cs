using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AuthorizationRelationFields))]
public enum AuthorizationRelationFieldIndex
{
    /// <summary>
    /// One edge of the authorization tree, from parent to child.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    FkAuthParent = 2, /* System.UInt32 Required */
    FkAuthChild = 3, /* System.UInt32 Required */
    DateCreated = 4, /* System.DateTime Optional DateTime.Now */
    DateModified = 5, /* System.DateTime Optional DateTime.Now */
}
