/*
 * Account status codes: zero is Unknown, OK and the follow-up steps are positive, and every
 * failure reason is negative.
 */
namespace QuaraNo.Cms.Account;

public enum AccountStatus {
	Unknown=0,
	OK=1,
	RequiresPasswordChange=2,
	Requires2Fa=3,
	NotFound=-1,
	NotAllowedToLogin=-2,
	InvalidSalt=-3,
	InvalidAccount=-4,
	LoginFailed=-5,
	LockoutPeriod=-6,
	NotActivated=-7,
	NotActivePerOverdue=-8,
	InvalidPassword=-9}
