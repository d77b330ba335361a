using System.ComponentModel;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>Enum containing all the entity's field used as indexers</summary>
[EnumEntityFieldReference(typeof(DomainFields))]
public enum DomainFieldIndex
{
    /// <summary>
    /// Id is 0 here, so 0 is a valid field and not an unset value.
    /// </summary>
    Id = 0, /* System.UInt32 Required */
    PkId = 1, /* System.UInt32? Optional */
    Description = 2, /* System.String Required */
    DateCreated = 3, /* System.DateTime Optional DateTime.Now */
    DateModified = 4, /* System.DateTime Optional DateTime.Now */
    FkAuthorization = 5, /* System.UInt32? Optional */
    /// <summary>
    /// ForcePrimaryDns defaults to true.
    /// </summary>
    ForcePrimaryDns = 6, /* System.Boolean Optional true */
    FkCulture = 7, /* System.UInt32? Optional */
    FkDefaultDns = 8, /* System.UInt32? Optional */
    Author = 9, /* System.String Optional */
    FkNodeDefault = 10, /* System.UInt32? Optional */
    FkLayoutDefault = 11, /* System.UInt32? Optional */
    FkPortalLayout = 12, /* System.UInt32? Optional */
    FkPortalAction = 13, /* System.UInt32? Optional */
    Name = 14, /* System.String Required */
    /// <summary>
    /// A null role or null protocols fall back to the enum defaults, Hosted and Http.
    /// </summary>
    Role = 15, /* DomainRole? Optional null */
    Redirect = 16, /* System.String Optional */
    Protocols = 17, /* DomainProtocols? Optional null */
    ColorBackground = 18, /* System.String Optional */
    ColorTheme = 19, /* System.String Optional */
    SiteTitle = 20, /* System.String Optional */
    AllowIndexing = 21, /* System.Boolean? Optional */
    EnableSitemap = 22, /* System.Boolean? Optional */
    SiteOwnerJson = 23, /* System.String Optional */
    FkDefaultSmtp = 24, /* System.UInt32? Optional */
    DatePrivacyStatement = 25, /* System.DateTime? Optional */
    CookiePersistentTimeout = 26, /* System.Int32? Optional */
    LoginRedirect = 27, /* System.String Optional */
    LoginViewOverride = 28, /* System.String Optional */
    ErrorView = 29, /* System.String Optional */
    CSPEnabled = 30, /* System.Boolean? Optional */
    /// <summary>
    /// Obsolete with error=true; its number 31 stays reserved.
    /// </summary>
    [Obsolete("Floc blocking is deprecated", true)]
    BlockFLoC = 31, /* System.Boolean? Optional */
    BlockIncompatible = 32, /* System.Boolean? Optional */
    AcceptLanguage = 33, /* System.Boolean? Optional */
    /// <summary>
    /// The last field number is 34.
    /// </summary>
    IconSet = 34, /* System.Boolean? Optional */
}
