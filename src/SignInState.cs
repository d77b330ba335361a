/*
 * Sign-in outcomes: Ok is zero and every other state has its own negative code.
 */
namespace QuaraNo.Cms;

public enum SignInState
{
	Ok=0,
	InvalidSession=-1,
	InvalidCredentials=-2,
	AccountLockedOut=-3,
	AccountNotAuthorized=-4,
	RequiresTotp=-5,
	ToptValidationFailed=-6,

	PasswordsDontMatch=-7,
	PasswordsDontMeetRequirements=-8,
	AllreadySignedIn = -9,
	UnableToUpdatePassword=-10
}
