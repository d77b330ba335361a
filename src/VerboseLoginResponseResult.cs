namespace QuaraNo.Cms;

/// <summary>
/// Reply to a sign-in request, with the sign-in state.
/// </summary>
public class VerboseLoginResponseResult : Controllers.VerboseResponseResult
{
	public SignInState State { get; set; }
}
