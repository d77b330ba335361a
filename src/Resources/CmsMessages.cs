/*
 * Defines the string keys used to look up localized texts. They cover buttons, errors, labels,
 * messages, validation, file upload states, account and contact fields, cookie settings and search
 * placeholders. The keys follow no single style: some are snake_case, some kebab-case, some
 * PascalCase equal to the constant name, and capitalization varies, so a key must be used exactly
 * as written. CmsMessagesAttribute is a display-name attribute whose ResourceType is always
 * typeof(CmsMessages), because both of its constructors run the one that sets it.
 */
using System;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms.Resources
{
    /// <summary>
    /// Every member is a public const string, so each value is compiled into the assemblies that
    /// use it; changing a key here only takes effect there after those assemblies are rebuilt.
    /// </summary>
    public class CmsMessages
    {
        /// <summary>
        /// The key of LabelRequiredChangePassword is distinct from that of
        /// LabelRequiresPasswordChange further down, even though both names speak of a required
        /// password change.
        /// </summary>
        public const string LabelRequiredChangePassword = "label_required_change_password";
        /// <summary>
        /// Most button keys equal their constant names; ButtonRequestPasswordChangeMessage is the
        /// exception and uses a kebab-case key.
        /// </summary>
        public const string ButtonChangePassword = "ButtonChangePassword";
        public const string ButtonClose = "ButtonClose";
        public const string ButtonOk = "ButtonOk";
        public const string ButtonCancel = "ButtonCancel";
        public const string ButtonPasswordChange = "ButtonPasswordChange";
        public const string ButtonRequestPasswordChangeMessage = "button-request-password-change";
        /// <summary>
        /// Error keys mix styles. For example, ErrorAccountLockoutPeriod maps to a key starting
        /// with a capital E, while ErrorAccountNotActive maps to an all-lowercase key.
        /// </summary>
        public const string ErrorDefaultSmtpProfileMissing = "error_default_smtp_profile_missing";
        public const string ErrorAccountLockoutPeriod = "Error_account_lockout_period";
        public const string ErrorAccountNotActive = "error_account_not_active";
        public const string ErrorBrowserNotSupported = "Error_browser_not_supported";
        public const string ErrorInvalidRequest = "error_invalid_request";
        public const string ErrorMissingFile = "Error_missing_file";
        public const string ErrorOldPasswordIncorrect = "error_old_password_incorrect";
        /// <summary>
        /// Four keys cover outcomes of a password change request activity: failed, invalid, already
        /// processed and timed out. All four share the capitalized Error_pwchreq_ prefix.
        /// </summary>
        public const string ErrorPwchreqActivityFailed = "Error_pwchreq_activity_failed";
        public const string ErrorPwchreqActivityInvalid = "Error_pwchreq_activity_invalid";
        public const string ErrorPwchreqActivityProcessed = "Error_pwchreq_activity_processed";
        public const string ErrorPwchreqActivityTimeout = "Error_pwchreq_activity_timeout";
        /// <summary>
        /// Two keys for session restore: one for failure and one for timeout.
        /// </summary>
        public const string ErrorSessionrestoreFailed = "error_sessionrestore_failed";
        public const string ErrorSessionRestoreTimeout = "error_sessionrestore_timeout";
        public const string ErrorTempUploadCreateActivity = "error_temp_upload_create_activity";
        /// <summary>
        /// From here through ErrorUpdatingPassword, each key is identical to its constant name.
        /// </summary>
        public const string ErrorFileuploadExceedsMaxFilesize = "ErrorFileuploadExceedsMaxFilesize";
        public const string ErrorInternalServerException = "ErrorInternalServerException";
        public const string ErrorInvalidProtocol = "ErrorInvalidProtocol";
        public const string ErrorLoginFailed = "ErrorLoginFailed";
        public const string ErrorLoginPasswordInvalid = "ErrorLoginPasswordInvalid";
        public const string ErrorNotAuthenticated = "ErrorNotAuthenticated";
        public const string ErrorNotAuthorizedException = "ErrorNotAuthorizedException";
        public const string ErrorPageExpired = "ErrorPageExpired";
        public const string ErrorPageNotFound = "ErrorPageNotFound";
        /// <summary>
        /// Five password validation keys: mismatch, empty, not allowed, requirements not met and
        /// too short.
        /// </summary>
        public const string ErrorPasswordValidationDontMatch = "ErrorPasswordValidationDontMatch";
        public const string ErrorPasswordValidationEmpty = "ErrorPasswordValidationEmpty";
        public const string ErrorPasswordValidationNotAllowed = "ErrorPasswordValidationNotAllowed";
        public const string ErrorPasswordValidationRequirementsNotMet = "ErrorPasswordValidationRequirementsNotMet";
        public const string ErrorPasswordValidationTooShort = "ErrorPasswordValidationTooShort";
        public const string ErrorSessionExpired = "ErrorSessionExpired";
        public const string ErrorSessionValidationMismatch = "ErrorSessionValidationMismatch";
        public const string ErrorNotSignedIn = "ErrorNotSignedIn";
        public const string ErrorUpdatingPassword = "ErrorUpdatingPassword";
        /// <summary>
        /// Sign-in keys for a TOTP step use kebab-case, unlike the PascalCase error keys just
        /// above.
        /// </summary>
        public const string SigninRequiresTotp = "signin-requires-totp";
        public const string SigninToptInvalid = "signin-topt-invalid";
        public const string ForgotPasswordSendKey = "ForgotPassword_SendKey";
        public const string HeaderRequestPassword = "Header_request_password";
        /// <summary>
        /// Label keys switch style within the group: Label_ with a capital L, lower label_,
        /// PascalCase and kebab-case all occur.
        /// </summary>
        public const string LabelLogin = "Label_login";
        public const string LabelAuthorize = "Label_authorize";
        public const string LabelGotoLogin = "Label_goto_login";
        public const string LabelNewPassword = "Label_new_password";
        public const string LabelForgotPassword = "label_forgot_password";
        public const string LabelNewPasswordVerification = "Label_new_password_verification";
        public const string LabelPassword = "Label_password";
        public const string LabelPasswordChange = "Label_password_change";
        public const string LabelRequiresPasswordChange = "label_requires_password_change";
        public const string LabelPasswordForgot = "Label_password_forgot";
        public const string LabelAuthorizations = "label_authorizations";
        public const string LabelAuthorizationGroups = "label_authorization_groups";
        public const string LabelAdditionalEmail = "label_additional_email";
        public const string LabelCulture = "label_culture";
        public const string LabelDomain = "label_domain";
        public const string LabelDomainDns = "label_domain_dns";
        public const string LabelAuthorizationAccess = "label_authorization_access";
        public const string LabelEmail = "LabelEmail";
        public const string LabelName = "LabelName";
        public const string LabelTotp = "label-totp";
        public const string LabelSubscribe = "LabelSubscribe";
        public const string MailSubjectRequestPasswordChange = "MailSubjectRequestPasswordChange";
        /// <summary>
        /// mMssageLoginSessionExpired and MessageLoginSessionExpired further down hold different
        /// keys, so they look up different texts and cannot stand in for each other.
        /// </summary>
        public const string MessageAlreadySignedIn = "message_already_signed_in";
        public const string MessageBrowserNotSupported = "message_browser_not_supported";
        public const string mMssageLoginSessionExpired = "message_LoginSessionExpired";
        public const string MessagePasswordChangedNexttime = "MessagePasswordChangedNexttime";
		/// <summary>
		/// Maintenance, login overlay and password-change follow-up keys; the
		/// password-change-required pair and MessageTotp use kebab-case.
		/// </summary>
		public const string OfflineForMaintenance = "OfflineForMaintenance";
        public const string OverlayLoginLogin = "OverlayLoginLogin";
        public const string OverlayLoginRequestPW = "OverlayLoginRequestPW";
        public const string OverlayLoginSessionExpired = "OverlayLoginSessionExpired";
        public const string PasswordChangedPleaseLogin = "PasswordChangedPleaseLogin";
		public const string PasswordChangeRequiredBackToLogin = "password-change-required-back";
		public const string PasswordChangeRequiredChangePassword = "password-change-required-change";
		public const string MessageTotp = "message-totp";
        public const string PasswordRequirementsDescription = "PasswordRequirementsDescription";
        public const string RequestPasswordChangeMessageSend = "RequestPasswordChangeMessageSend";
        /// <summary>
        /// Keys for item-count validation. RequiresItemsValidationRequired uses a kebab-case key,
        /// while its three siblings use their PascalCase names.
        /// </summary>
        public const string RequiresItemsValidationInvalidType = "RequiresItemsValidationInvalidType";
        public const string RequiresItemsValidationMinimumNotReached = "RequiresItemsValidationMinimumNotReached";
        public const string RequiresItemsValidationRequired = "requires-items-validation-required";
        public const string RequiresItemsValidationTooManyItems = "RequiresItemsValidationTooManyItems";
        public const string SelectColor = "SelectColor";
        public const string TitleChangePassword = "TitleChangePassword";
        public const string TitleSend = "TitleSend";
        public const string UnknownError = "UnknownError";
        /// <summary>
        /// Validate* and Validation* keys are separate families; ValidateFieldRequired and
        /// ValidationRequired map to different keys.
        /// </summary>
        public const string ValidateFieldRequired = "validate_field_required";
        public const string ValidateRequestFailed = "validate_request_failed";
        public const string ValidateFieldXIsRequired = "ValidateFieldXIsRequired";
        public const string ValidationDateInvalid = "validation_date_invalid";
        public const string ValidatePostcodeNLInvalid = "validation-postcodenl-invalid";
        public const string ValidateRegexMatchInvalid = "validation-regex-match-invalid";
        public const string ValidationEmailInvalid = "validation_email_invalid";
        /// <summary>
        /// Five decimal validation keys, each for a different way a decimal entry can fail, plus
        /// the general ValidationDecimalInvalid above them.
        /// </summary>
        public const string ValidationDecimalInvalid = "validation_decimal_invalid";
        public const string ValidationDecimalCharBeforeNegativeInvalid = "validation_decimal__char_before_negative_invalid";
        public const string ValidationDecimalPlacementInvalid = "validation_decimal_placement_invalid";
        public const string ValidationDecimalGroupingInvalid = "validation_decimal_grouping_invalid";
        public const string ValidationDecimalUnexpectedInvalid = "validation_decimal_unexpected_invalid";
        public const string ValidationIntegerInvalid = "validation_integer_invalid";
        public const string ValidationCurrencyInvalid = "validation_currency_invalid";
        public const string ValidationInStringArrayAttribute = "validation_in_string_array_attribute";
        public const string ValidationNoMessage = "validation_no_message";
        public const string ValidationPhoneInvalid = "validation_phone_invalid";
        public const string ValidationRequired = "validation_required";
        public const string ValidationUrlInvalid = "validation_url_invalid";
        public const string ValidationLimitedPostbackIinvalid = "validation_limited_postback_invalid";
        public const string ValidationPathContainInvalidCharacters = "validation_path_contains_invalid_characters";
        /// <summary>
        /// Two keys for a URL that is already in use, one singular and one for a list.
        /// </summary>
        public const string ValidationUrlInUseDomain = "validation_url_in_use_domain";
        public const string ValidationUrlInUseListDomain = "validation_url_in_use_list_domain";
		public const string MessageLoginSessionExpired = "session_expires_login_message";
        /// <summary>
        /// File upload state keys: empty, failed and invalid mime type.
        /// </summary>
        public const string FileUploadStateEmpty = "file_upload_state_empty";
        public const string FileUploadStateFailed = "file_upload_state_failed";
        public const string FileUploadStateInvalidMimetype = "file_upload_state_invalid_mimetype";
        /// <summary>
        /// Account field keys, all snake_case with an account_ prefix.
        /// </summary>
        public const string AccountName = "account_name";
        public const string AccountEmail = "account_email";
        public const string AccountIsActive = "account_isactive";
        public const string AccountOrigin = "account_origin";
        public const string AccountDateAccess = "account_date_access";
        public const string AccountDomain = "account_domain";
        public const string ErrorInvalidIban = "error_invalid_iban";
        /// <summary>
        /// Contact form field keys, then cookie setting keys.
        /// </summary>
        public const string ContactName = "contact_name";
        public const string ContactEmail = "contact_email";
        public const string ContactPhone = "contact_phone";
        public const string ContactMessage = "contact_message";
        public const string CookiePersistentTimeout = "cookie_persistent_timeout";
        public const string CookieSettingAllowAnalytics = "cookie_setting_allow_analytics";
        public const string CookieSettingAllowSocialMedia = "cookie_setting_allow_social_media";
        /// <summary>
        /// These error_ keys for phone, required field, email and zipcode are separate from the
        /// validation_ keys above with similar meanings.
        /// </summary>
        public const string ErrorInvalidPhonenumber = "error_invalid_phonenumber";
        public const string ErrorFieldRequired = "error_field_required";
        public const string ErrorInvalidEmail = "error_invalid_email";
        public const string ErrorInvalidZipcode = "error_invalid_zipcode";
        /// <summary>
        /// Kebab-case keys for a password request hint, search placeholders, and refresh, add-new
        /// and show-inactive labels.
        /// </summary>
        public const string MessageRequestPasswordInfo = "message-request-password-info";
        public const string PlaceholderSearchAcccount = "placeholder-search-account";
        public const string PlaceholderSearchDomain = "placeholder-search-domain";
        public const string LabelRefresh = "label-refresh";
        public const string LabelAddNew = "label-add-new";
        public const string LabelShowInactive = "label-show-inactive";
    }

    /// <summary>
    /// Allowed only on properties and fields; because AllowMultiple is not set, it may appear at
    /// most once on each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CmsMessagesAttribute : CommonDisplayNameAttribute
    {
        /// <summary>
        /// Sets only ResourceType; Name keeps whatever default the base class gives it.
        /// </summary>
        public CmsMessagesAttribute() : base()
        {
            ResourceType = typeof(CmsMessages);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so ResourceType is set before Name.
        /// Example: CmsMessages(CmsMessages.LabelEmail) gives Name "LabelEmail" with ResourceType
        /// CmsMessages.
        /// </summary>
        public CmsMessagesAttribute(string name) : this()
        {
            Name = name;
        }
    }
}
