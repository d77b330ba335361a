/*
 * Password validation errors for the CMS. Each parameterless constructor sets the LocalizationKey
 * for its own error. The message constructors pass their text to CmsExceptionBase and set no key
 * here.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Account;

public class PasswordsDontMatchException : CmsExceptionBase
{
	public PasswordsDontMatchException()
		: base()
	{
		LocalizationKey = "ErrorPasswordValidationDontMatch";
	}

	/// <summary>
	/// Use this form when a ready-made message is given; the localization key is then left to
	/// whatever CmsExceptionBase assigns.
	/// </summary>
	public PasswordsDontMatchException(string msg)
		: base(msg)
	{
	}
}

public class PasswordValidationEmptyException : CmsExceptionBase
{
	public PasswordValidationEmptyException()
		: base()
	{
		LocalizationKey = "ErrorPasswordValidationEmpty";
	}

	public PasswordValidationEmptyException(string msg)
		: base(msg)
	{
	}
}

public class PasswordValidationNotAllowedException : CmsExceptionBase
{
	public PasswordValidationNotAllowedException()
		: base()
	{
		LocalizationKey = "ErrorPasswordValidationNotAllowed";
	}

	public PasswordValidationNotAllowedException(string msg)
		: base(msg)
	{
	}
}

public class PasswordValidationRequirementsNotMetException : CmsExceptionBase
{
	public PasswordValidationRequirementsNotMetException()
		: base()
	{
		LocalizationKey = "ErrorPasswordValidationRequirementsNotMet";
	}

	public PasswordValidationRequirementsNotMetException(string msg)
		: base(msg)
	{
	}
}

public class PasswordValidationTooShortException : CmsExceptionBase
{
	public PasswordValidationTooShortException()
		: base()
	{
		LocalizationKey = "ErrorPasswordValidationTooShort";
	}

	public PasswordValidationTooShortException(string msg)
		: base(msg)
	{
	}
}
