using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(CultureFields))]
public enum CultureFieldIndex
{
    /// <summary>
    /// Culture ids match the AvailableCultures values.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    Culture = 2, /* System.String Optional */
    Language = 3, /* System.String Required */
    LanguageCode = 4, /* System.String Required */
    ModifiedOn = 5, /* System.DateTime Required */
}
