/*
 * Lists data type names for form values; Unknown (0) is the default, and RegexMatch is 12.
 */
namespace QuaraNo.Cms.Html;

public enum DataTypeNames
{
    [QuaraNo.Common.EnumDefaultValue]
    Unknown = 0,

    EmailAddress = 1,
    PhoneNumber = 2,
    PostcodeNL = 3,
    Url = 4,
    CmsUrl = 5,
    Integer = 6,
    Decimal = 7,
    DateTime = 8,
    Date = 9,
    Currency = 10,
    Time = 11,

    RegexMatch = 12
}
