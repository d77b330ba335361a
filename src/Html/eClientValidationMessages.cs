/*
 * Lists keys for client validation messages, numbered 1 to 17. Currency is followed by four
 * Decimal-prefixed members.
 */
namespace QuaraNo.Cms.Html;

public enum eClientValidationMessages
{
	Required = 1,
	Email = 2,
	Phone = 3,
	PasswordRequirementsNotMet = 4,
	Url = 5,
	Date = 6,
	Time = 7,
	PostcodeNL = 8,
	RegexMatch = 9,
	Decimal = 10,
	UnknownError = 11,
	Integer = 12,
	Currency = 13,
	DecimalBeforeNegative = 14,
	DecimalDecimalPlacement = 15,
	DecimalGrouping = 16,
	DecimalUnexpected = 17
}
