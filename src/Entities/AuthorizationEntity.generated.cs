using System.ComponentModel;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AuthorizationFields))]
public enum AuthorizationFieldIndex
{
    /// <summary>
    /// One authorization row.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    /// <summary>
    /// FkDomain is null when the authorization applies to all domains.
    /// </summary>
    FkDomain = 2, /* System.UInt32? Optional */
    /// <summary>
    /// Holds AuthorizationType as a byte.
    /// </summary>
    AuthorizationType = 3, /* System.Byte Required */
    Label = 4, /* System.String Required */
    Description = 5, /* System.String Optional */
    DateCreated = 6, /* System.DateTime Optional DateTime.Now */
    DateModified = 7, /* System.DateTime Optional DateTime.Now */
    /// <summary>
    /// Uid is a new sequential Guid, so lookups by Guid stay stable across databases.
    /// </summary>
    Uid = 8, /* System.Guid Required NewSequentialGuid() */
}
