/*
 * Lists HTML attributes an element can carry; Unknown (0) is the default.
 */
using System.ComponentModel.DataAnnotations;
using QuaraNo.Common;

namespace QuaraNo.Cms.Html;



public enum HtmlElementAttributes
{
	[EnumDefaultValue]
	Unknown = 0,
	Class = 1,
	Style = 2,
	Onclick = 3,
	Id = 4,
	Name = 5,

	Value = 6,

	/// <summary>
	/// The Data_ members carry a hyphenated Display name, such as data-prop, plus
	/// EnumAlternativeNames entries, so several spellings are tied to one member.
	/// </summary>
	[Display(Name = "data-prop")]
	[EnumAlternativeNames("data-prop", "DataProp", "Data_Property","DataProperty")]
    Data_Prop = 7,

	[Display(Name = "data-valuetype")]
	[EnumAlternativeNames("data-valuetype")]
	Data_ValueType = 8,

	[Display(Name = "data-errorloc")]
	[EnumAlternativeNames("Data-ErrorLoc", "DataErrorLoc", "ErrorLoc")]
	Data_ErrorLoc = 9,

	[Display(Name = "data-calformat")]
	[EnumAlternativeNames("CalFormat", "CalendarFormat", "DataCalFormat")]
	Data_CalFormat = 10,

	[Display(Name = "data-displayname")]
	[EnumAlternativeNames("data-displayname")]
	Data_DisplayName = 11,

	[Display(Name = "data-validation")]
	[EnumAlternativeNames("data-validation")]
	Data_Validation = 12,

	/// <summary>
	/// From ValueType onward, the members carry no display or alternative names.
	/// </summary>
	ValueType = 13,
	MaxLength = 14,
	Type = 15,
	Required = 16,
	RegexMatch = 17,
}
