using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(ActivityFields))]
public enum ActivityFieldIndex
{
    Id = 1, /* System.UInt32 Required */
    /// <summary>
    /// One row per activity type.
    /// </summary>
    Label = 2, /* System.String Required */
    DateModified = 3, /* System.DateTime Optional DateTime.Now */
    /// <summary>
    /// Holds the type's full name, used to read Data back into that type.
    /// </summary>
    ObjectType = 4, /* System.String Pass Type Fullname as Data */
    ReferencedProperty = 5, /* System.String Parse Property of Data as string */
    /// <summary>
    /// The table name must have the ent_ or view_ prefix.
    /// </summary>
    ReferencedTable = 6, /* System.String Required ent_ or view_ Prefix */
}
