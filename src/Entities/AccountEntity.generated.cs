using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(AccountFields))]
public enum AccountFieldIndex
{
    /// <summary>
    /// Field numbers are fixed. Removed fields keep their number so the numbers after them don't
    /// shift.
    /// </summary>
    Id = 1, /* System.UInt32 Required */
    Name = 2, /* System.String Optional */
    Email = 3, /* System.String Optional */
    Origin = 4, /* System.Byte Required Origin */
    Salt = 5, /* System.String Optional */
    Secret = 6, /* System.String Optional */
    /// <summary>
    /// The date fields default to the time of insert.
    /// </summary>
    DateCreated = 7, /* System.DateTime Optional DateTime.Now */
    DateModified = 8, /* System.DateTime Optional DateTime.Now */
    DateAccess = 9, /* System.DateTime Optional DateTime.Now */
    DateLastAccess = 10, /* System.DateTime Optional DateTime.Now */
    DateMsgAccess = 11, /* System.DateTime Optional DateTime.Now */
    IsActive = 12, /* System.Boolean Optional true */
    /// <summary>
    /// Counts failed logins and starts at 0.
    /// </summary>
    LoginFailed = 13, /* System.Int32 Optional 0 */
    DateLastAttempt = 14, /* System.DateTime Optional DateTime.Now */
    PasswordChange = 15, /* System.Boolean? Optional */
    /// <summary>
    /// Marked obsolete with error=true, so any use fails to compile.
    /// </summary>
    [Obsolete("Field is obsolete", true)]
    FkDomain = 16, /* System.UInt32? Optional */
    FkCulture = 17, /* System.UInt32? Optional */
    HasAvatar = 18, /* System.Boolean? Optional */
    /// <summary>
    /// Switches defaults to 0.
    /// </summary>
    Switches = 19, /* System.Int32? Optional 0 */
    Secret2Fa = 20, /* System.String Optional */
}
