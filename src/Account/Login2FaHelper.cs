using OtpNet;

using QuaraNo.Cms.Entities;

using static QuaraNo.Cms.Account.CmsAccount2FaSetupModel;

namespace QuaraNo.Cms.Account;

public class Login2FaHelper
{
	/// <summary>
	/// Number of random bytes, so 20 bytes gives a 32-character Base32 key.
	/// </summary>
	public const int RandomKeyLength = 20;
	public readonly Totp CurrentTotp;
	public readonly byte[] SecretKey;
	/// <summary>
	/// Never assigned, so it keeps its default value unless a Key2Fa supplies one.
	/// </summary>
	public readonly OtpHashMode HashMode;
	public readonly int StepInSeconds = 30;
	public readonly int TotpSize = 6;

	/// <summary>
	/// Throws from Base32 decoding if the string is not valid Base32.
	/// </summary>
	public Login2FaHelper(string secretKeyBase32)
	{
		SecretKey = Base32Encoding.ToBytes(secretKeyBase32);
		CurrentTotp = new Totp(SecretKey, StepInSeconds, HashMode, TotpSize);
	}

	public Login2FaHelper(byte[] secretKey)
	{
		SecretKey = secretKey;
		CurrentTotp = new Totp(SecretKey, StepInSeconds, HashMode, TotpSize);
	}

	/// <summary>
	/// Uses the step, size and hash mode stored in the key instead of the field defaults.
	/// </summary>
	public Login2FaHelper(Key2Fa key)
	{
		SecretKey = Base32Encoding.ToBytes(key.SecretKey);
		CurrentTotp = new Totp(SecretKey, key.StepInSeconds, key.HashMode, key.TotpSize);
	}

	public static string GenerateRandomKey()
	{
		var secretKey = KeyGeneration.GenerateRandomKey(RandomKeyLength);
		return Base32Encoding.ToString(secretKey);
	}

	public virtual Key2Fa GetKey()
	{
		return GetKey(default(uint?));
	}

	/// <summary>
	/// Always reports the field values, even when the Totp was built from other Key2Fa settings.
	/// </summary>
	public virtual Key2Fa GetKey(uint? fkAccount)
	{
		return new Key2Fa()
		{
			FkAccount = fkAccount,
			SecretKey = Base32Encoding.ToString(SecretKey),
			StepInSeconds = StepInSeconds,
			TotpSize = TotpSize,
			HashMode = HashMode,
		};
	}

	public virtual string CodeCalculation()
	{
		return CurrentTotp.ComputeTotp();
	}

	public virtual int RemainingTime()
	{
		return CurrentTotp.RemainingSeconds();
	}

	/// <summary>
	/// Validate if we want the current time but also validate the the codes of the time before (30 seconds) and after (30 seconds)
	/// </summary>
	/// <param name="validation">Validation code to validate</param>
	/// <returns>True if it Validate the code, false if it not.</returns>
	public virtual bool Verification(string validation)
	{
		var timeStepMatched = -1L;
		return Verification(validation, out timeStepMatched);
	}

	/// <summary>
	/// Validate if we want the current time but also validate the the codes of the time before (30 seconds) and after (30 seconds)
	/// </summary>
	/// <param name="validation">Validation code to validate</param>
	/// <param name="timeWindowUsed">Output the userd window time</param>
	/// <returns>True if it Validate the code, false if it not.</returns>
	public virtual bool Verification(string validation, out long timeWindowUsed)
	{
		// Accepts the previous, current and next step, so with 30-second steps a code is valid for
		// about 90 seconds.
		var window = VerificationWindow.RfcSpecifiedNetworkDelay;
		return CurrentTotp.VerifyTotp(validation, out timeWindowUsed, window);
	}

	/// <summary>
	/// Builds the otpauth URI that authenticator apps read from a QR code.
	/// </summary>
	public virtual string OTPUri(string userName, string issuer)
	{
		var uri = new OtpUri(OtpType.Totp, SecretKey, userName, issuer, HashMode, digits: TotpSize, period: StepInSeconds);
		return uri.ToString();
	}
}
