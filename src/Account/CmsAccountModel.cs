/*
 * Account data carried between requests, the entity layer and the client. Account fields map to
 * AccountEntity columns through AccountField indexes, and nested lists hold additional emails and
 * per-domain authorizations with their roles. Credential and login-attempt fields are shielded
 * from binding and data-contract serialization, while Has2Fa reports only whether a second-factor
 * secret exists. Each Domains entry names a domain, its authorizations and an optional culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

using Microsoft.AspNetCore.Mvc.ModelBinding;

using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Localization;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.Resources;
using QuaraNo.Orm.Entities;

using static QuaraNo.Cms.Entities.AccountFieldAttribute;

namespace QuaraNo.Cms.Account;

public class CmsAccountModel : iAccountModel, IAccountIdentifier
{
	[EntityProjector(true)]
	[AccountField(AccountFieldIndex.Id)]
	public virtual uint? Id { get; set; }

	/// <summary>
	/// BindNever keeps model binding from setting this value from request data.
	/// </summary>
	[BindNever]
	public virtual uint? MutationDate { get; set; }

	[Required]
	[CmsDisplayName("account_name")]
	[AccountField(AccountFieldIndex.Name)]
	public virtual string Name { get; set; }

	[Required]
	[EmailAddress]
	[CmsDisplayName("account_email")]
	[AccountField(AccountFieldIndex.Email)]
	public virtual string Email { get; set; }

	[EntityProjector]
	[CmsDisplayName("label_additional_email")]
	public virtual List<SimpleAccountEmailModel> AdditionalEmail { get; set; }

	[AccountField(AccountFieldIndex.Origin)]
	[CmsDisplayName("account_origin")]
	public virtual eAccountOrigin? Origin { get; set; }

	[AccountField(AccountFieldIndex.Switches)]
	public virtual int? Switches { get; set; }

	[AccountField(AccountFieldIndex.Id)]
	public virtual uint? FkAvatar { get; set; }

	[AccountField(AccountFieldIndex.PasswordChange)]
	[CmsDisplayName("label_requires_password_change")]
	public virtual bool? PasswordChange { get; set; }

	[AccountField(AccountFieldIndex.HasAvatar)]
	public virtual bool? HasAvatar { get; set; }

	[UrlPrefix]
	public virtual string AvatarVirtualPath { get; set; }

	/// <summary>
	/// An uploaded avatar arrives as a temporary file reference. GetFileInfo or GetActivity resolve
	/// it through the request's encrypted key and the current account.
	/// </summary>
	public virtual TemporaryUploadedFileModel Avatar { get; set; }

	[AccountField(AccountFieldIndex.DateCreated)]
	public virtual DateTime? DateCreated { get; set; }

	[AccountField(AccountFieldIndex.DateModified)]
	public virtual DateTime? DateModified { get; set; }

	[AccountField(AccountFieldIndex.DateAccess)]
	[CmsDisplayName("account_date_access")]
	public virtual DateTime? DateAccess { get; set; }

	[AccountField(AccountFieldIndex.DateLastAccess)]
	public virtual DateTime? DateLastAccess { get; set; }

	[AccountField(AccountFieldIndex.DateMsgAccess)]
	public virtual DateTime? DateSendAccessMsg { get; set; }

	[AccountField(AccountFieldIndex.IsActive)]
	[CmsDisplayName("account_isactive")]
	public virtual bool? IsActive { get; set; }

	[AccountField(AccountFieldIndex.FkCulture)]
	public virtual uint? FkCulture { get; set; }

	/// <summary>
	/// This field and the credential fields after it carry IgnoreDataMember and BindNever, so model
	/// binding never sets them and data-contract serialization leaves them out.
	/// </summary>
	[IgnoreDataMember]
	[BindNever]
	[AccountField(AccountFieldIndex.LoginFailed)]
	public virtual int? LoginFailed { get; set; }

	[IgnoreDataMember]
	[BindNever]
	[AccountField(AccountFieldIndex.DateLastAttempt)]
	public virtual DateTime? DateLastAttempt { get; set; }

	[IgnoreDataMember]
	[BindNever]
	[AccountField(AccountFieldIndex.Salt)]
	public virtual string Salt { get; set; }

	[IgnoreDataMember]
	[BindNever]
	[AccountField(AccountFieldIndex.Secret)]
	public virtual string Secret { get; set; }

	[IgnoreDataMember]
	[BindNever]
	[AccountField(AccountFieldIndex.Secret2Fa)]
	public virtual string Secret2Fa { get; set; }

	/// <summary>
	/// Never null: it is false when Secret2Fa is null or empty and true for any other value, so
	/// callers can tell whether 2FA is set up without reading the secret.
	/// </summary>
	public bool? Has2Fa => string.IsNullOrEmpty(Secret2Fa) == false;

	/// <summary>
	/// The RequiresItems(1) attribute attaches a minimum of one entry to the domain list.
	/// </summary>
	[CmsMessages("account_domain")]
	[EntityProjector]
	[RequiresItems(1)]
	public List<CmsAccountDomain> Domains { get; set; }
}

public class CmsAccountDomain
{
	[EntityProjector(true)]
	[DomainField(DomainFieldIndex.Id)]
	public uint? FkDomain { get; set; }
	[EntityProjector]
	public List<CmsAccountDomainAuthentication> Authorizations { get; set; }
	public uint? FkCulture { get; set; }
}

public class CmsAccountDomainAuthentication
{
	[EntityProjector(true)]
	[AuthenticationField(AuthorizationFieldIndex.Id)]
	public uint? Id { get; set; }
	/// <summary>
	/// AuthorizationType is read from the authorization's own field, and Roles lists this
	/// authorization's role entries within the domain.
	/// </summary>
	[AuthenticationField(AuthorizationFieldIndex.AuthorizationType)]
	public AuthorizationType? AuthorizationType { get; set; }
	[DomainAuthorizationRolesField(DomainAuthorizationRolesFieldIndex.FkRole)]
	public List<CmsAuthorizationRoles> Roles { get; set; }
}
