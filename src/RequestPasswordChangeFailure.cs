/*
 * Password change request failures; None is zero, the default.
 */
namespace QuaraNo.Cms;

public enum RequestPasswordChangeFailure
{
	None,
	ModelStateInvalid,
	AccountUnknown,
	AccountInactive,
	FailedToCreateChangeRequestKey,

	IpBlacklisted,
	FailedToSendMessage
}
