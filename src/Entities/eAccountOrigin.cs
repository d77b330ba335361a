/*
 * Gives the origin of an account; Local is 0 and is marked as the enum's default value.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Authentication;


namespace QuaraNo.Cms.Entities;

public enum eAccountOrigin
{
    [EnumDefaultValue]
    Local = 0,
    Google = 1,
    Facebook = 2,
    Twitter = 3,
    OpenID = 4,
    System = 5,
    WindowsLive = 6,
    Invited = 7,
}
