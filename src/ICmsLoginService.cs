/*
 * Sign-in contract: it validates credentials and creates a session, refreshes an expiring session,
 * finds an account for a password request, and validates sign-in and password-change models.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Primitives;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common;
using QuaraNo.Orm.Entities;
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using QuaraNo.Cms.Cookies;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.MimeType;
using System.Net.Mail;

namespace QuaraNo.Cms;

public interface ICmsLoginService
{
	/// <summary>
	/// Validates the sign-in model and creates the session, returning a detailed login result.
	/// </summary>
	VerboseLoginResponseResult ValidateAndCreateSession(CmsRequestContext requestContext,IUrlHelper urlHelper, SignInModel model);

	/// <summary>
	/// Nullable result, since no account may match the given e-mail address.
	/// </summary>
	iAccountModel? GetAccountForRequestPassword(CmsRequestContext requestContext,string email);

	bool SessionRefresh(CmsRequestContext requestContext, SignInRefreshExpireModel model);

	/// <summary>
	/// Validates a login with an explicit EntityHelper, unlike ValidateAndCreateSession.
	/// </summary>
	VerboseLoginResponseResult ValidateLogin(EntityHelper entityHelper, CmsRequestContext requestContext, IUrlHelper urlHelper, SignInModel model);

	/// <summary>
	/// Same as the overload above, plus a callback that receives the request context and a string
	/// and is named for failed logins.
	/// </summary>
	VerboseLoginResponseResult ValidateLogin(EntityHelper entityHelper, CmsRequestContext requestContext, IUrlHelper urlHelper, SignInModel model,Action<CmsRequestContext,string>loginFailedAction);
	
	bool ValidateSignIn(CmsRequestContext requestContext,SignInModel model);

	bool ValidatePasswordChange(CmsRequestContext requestContext, SignInModel model);

}
