/*
 * Password check outcomes; OK is first, so default(PasswordValidation) is OK.
 */
namespace QuaraNo.Cms.Account;

public enum PasswordValidation
{
	OK,
	Empty,
	TooShort,
	RequirementsNotMet,
	NotAllowed
}
