/*
 * Decides whether the current request may run the marked controller or action. IsAuthorized checks
 * the session first, which is skipped on a local thread, and then requires an account. Admins pass
 * unless ExactMatch is set; everyone else must pass every configured criterion: Role, one of
 * Roles, Label, Id and one of Labels. Unset criteria are ignored, so an attribute with none set
 * admits any request that has a valid session and an account.
 */
using System;
using System.Linq;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers.Attributes;
using QuaraNo.Cms.Extensions.RequestContext;

namespace QuaraNo.Cms.Controllers {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
	public class AuthorizationRequiredAttribute : CmsAuthorizationActionFilterAttribute, ICmsAuthorizationAttribute {
		
		public AuthorizationRequiredAttribute() {
			this.ExactMatch = false;
			this.HttpsRequired = false;
		}

		public AuthorizationRequiredAttribute(uint id) : this() {
			this.Id = id;
		}
		
		/// <summary>
		/// Passing false sets AllowEveryone, so IsAuthorized returns before any session or account
		/// check; passing true leaves it false.
		/// </summary>
		public AuthorizationRequiredAttribute(bool required) : this() {
			this.AllowEveryone = !required;
		}

		public AuthorizationRequiredAttribute(string label) : this() {
			this.Label = label;
		}

		public AuthorizationRequiredAttribute(string[] labels) : this() {
			this.Labels = labels;
		}

		public AuthorizationRequiredAttribute(CmsAuthorizationRoles authorization) : this() {
			this.Role = authorization;
		}

		public AuthorizationRequiredAttribute(CmsAuthorizationRoles[] authorizations) : this() {
			this.Roles = authorizations;
		}

		public bool AllowEveryone { get; set; }
		public uint? Id { get; set; }
		public string Label { get; set; }
		public string[] Labels { get; set; }
		public bool ExactMatch { get; set; }
		public bool HttpsRequired { get; set; }
		public CmsAuthorizationRoles? Role { get; set; }
		public CmsAuthorizationRoles[] Roles { get; set; }


		public override AuthorizationValidation IsAuthorized(CmsRequestContext requestContext) {
			if (this.AllowEveryone) {
				return AuthorizationValidation.AllowEveryone;
			}

			var session = requestContext.Session;
			var isLocalThread = requestContext.IsLocalThread;

			// A missing session, or one without a status, counts as not logged in. A non-empty
			// request-token header shows the client held a token, so the answer is SessionExpired
			// rather than NotAuthenticated.
			if (!isLocalThread && (session == null || !session.Status.HasValue)) {
				if (requestContext is CmsOnlineRequestContext onlineRequestContext) {
					string requestTokenKey = "request-token";
					var headers = onlineRequestContext.Request?.Headers;
					if (headers != null && headers.ContainsKey(requestTokenKey) && !string.IsNullOrEmpty(headers[requestTokenKey])) {
						return AuthorizationValidation.SessionExpired;
					}
				}
				
				return AuthorizationValidation.NotAuthenticated;
			}

			// When not on a local thread, session is not null here, because the check above
			// returned for a null session.
			if (!isLocalThread && session.Status == QuaraNo.Cms.Common.eSessionState.Invalid) {
				
				return AuthorizationValidation.SessionInvalid;
			}

			if (!isLocalThread && session.Status == QuaraNo.Cms.Common.eSessionState.Expired) {
				return AuthorizationValidation.SessionExpired;
			}

			if (!isLocalThread && !session.HasSession()) {
				return AuthorizationValidation.False;
			}		

			// Local threads skip every session check but still need an account.
			if (!requestContext.HasAccount()) {
				return AuthorizationValidation.False;
			}
			
			// With ExactMatch false an admin skips all the Role, Label and Id checks below; with
			// ExactMatch true admins face them like anyone else.
			if (!this.ExactMatch && requestContext.IsAdmin()) {
				return AuthorizationValidation.Ok;
			}

			if (this.Role != null && !requestContext.IsAuthorized(this.Role.Value, this.ExactMatch)) {
				return AuthorizationValidation.False;
			}

			// Roles and Labels are alternatives, so one matching entry is enough, while Role,
			// Label and Id must each match.
			if (this.Roles != null && this.Roles.Any() && this.Roles.Count(r => requestContext.IsAuthorized(r, this.ExactMatch)) == 0) {
				return AuthorizationValidation.False;
			}

			if (!string.IsNullOrEmpty(this.Label) && !requestContext.IsAuthorized(this.Label, this.ExactMatch)) {
				return AuthorizationValidation.False;
			}

			if (this.Id != null && !requestContext.IsAuthorized(this.Id.Value, this.ExactMatch)) {
				return AuthorizationValidation.False;
			}
			
			if (!this.Labels.IsEmpty() && !this.Labels.Any(label => requestContext.IsAuthorized(label, this.ExactMatch))) {
				return AuthorizationValidation.False;
			}			
			return AuthorizationValidation.Ok;
		}

	}
}
