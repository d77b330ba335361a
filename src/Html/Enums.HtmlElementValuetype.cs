/*
 * Lists data value types for an element, from integer (0) to boolean (14). Each
 * HtmlElementValidation name also appears here, under a different number.
 */
namespace QuaraNo.Cms.Html;

public enum HtmlElementDataValuetype
{
    integer = 0,
    Decimal = 1,
    percentage = 2,
    currency = 3,
    valuta = 4,
    datetime = 5,
    date = 6,
    time = 7,
    postcodeNL = 8,
    email = 9,
    phone = 10,
    url = 11,
    cmsurl = 12,
    regexMatch = 13,
    boolean = 14

}
