/*
 * Read-only contract for configured view paths, layouts, redirect targets and client asset
 * defaults, covering error, login, portal, cookie message, avatar and password request settings.
 * CmsViewHelperDefaults implements it with plain settable properties that start out null, so any
 * value may be null until it is configured.
 */
namespace QuaraNo.Cms;

public partial interface ICmsViewHelperDefaults
{
	#region Handling viewnodes
	string DefaultNodeView { get; }

	string ErrorPage { get; }

	string ErrorPageView { get; }

	string LoginRedirect {get;}

	string LoginView { get; }
	string LoginViewOverride { get; }
	string LoginFormView { get; }
	string LoginRestorePath { get; }


	string SessionExpireView {get;}

	string DefaultPortalPath { get; }
	string DefaultPortalView { get; }

	string DefaultLayout { get; }
	string DefaultCmsLayout { get; }
	string DefaultCmsTemplate { get; }

	string DefaultAvatarVirtualPath { get; }

	string DefaultAvatarPath { get; }

	string CookieMessageHandlerPath { get; }

	string CookieMessageView { get; }

	string CookieAcceptForm { get; }

	string PrivacyNodeLabel { get; }

	string BrowserNotCompatibleAction { get; }
	#endregion

	#region Default Client Module Configuration
	ClientModulePathContainer DefaultModules { get; }

	ScriptPathContainer DefaultScripts { get; }

	CssPathContainer DefaultStyles { get; }
	#endregion

	string RequestPasswordView { get; }
	string RequestPasswordFormView { get; }

	string EmailLayoutView { get; }

	string PasswordChangeRequestForm { get; }

	string HomePath { get; }

	string RequestPasswordMailView { get; }

	string PasswordChangeRequestView { get; }
}
