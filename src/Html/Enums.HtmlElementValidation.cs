/*
 * Lists client validation kinds for an element, numbered 0 to 9.
 */
namespace QuaraNo.Cms.Html;

public enum HtmlElementValidation
{
    postcodeNL = 0,
    date = 1,
    email = 2,
    integer = 3,
    phone = 4,
    time = 5,
    regexMatch = 6,
    Decimal = 7,
    url = 8,
    boolean = 9

}
