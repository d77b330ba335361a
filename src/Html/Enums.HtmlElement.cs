/*
 * Lists the kinds of HTML element the element service can be asked for, numbered 0 to 14.
 */
namespace QuaraNo.Cms.Html;

public enum HtmlElement
{
    Textbox = 0,
    Password = 1,
    Hidden = 2,
    Textarea = 3,
    Checkbox = 4,
    DropDownList = 5,
    Span = 6,

    UnsortedList = 7,
    OrderedList = 8,
    Color = 9,
    Image = 10,
    Div = 11,
    Pre = 12,
    IFrame = 13,
    Paragraph = 14
}
