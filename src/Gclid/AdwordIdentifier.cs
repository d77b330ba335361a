/*
 * Picks up an ad click identifier from the request query string, stores it in the session and
 * reads it back from there. ValidateAndSet succeeds only for CmsOnlineRequestContext requests that
 * have a non-empty gclid parameter.
 */
using System;
using System.Linq;
using QuaraNo.Cms.Gclid;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Gclid 
{
	public class AdwordIdentifier 
	{		
		public const string gclidKey = "gclid";

		public bool ValidateAndSet(CmsRequestContext requestContext)
		{
			// Any other context type returns false without touching the session.
			if (requestContext is not CmsOnlineRequestContext onlineRequestContext) {
				return false;
			}
			return ValidateAndSet(requestContext, onlineRequestContext.Request );
		}
		public bool ValidateAndSet(CmsRequestContext requestContext, Microsoft.AspNetCore.Http.HttpRequest Request)
		{			
			string gclid = null;			
			// The key is found ignoring case, so "GCLID=abc" also counts.
			var key = Request.Query.Keys.FirstOrDefault(k => string.Equals(k, gclidKey, StringComparison.OrdinalIgnoreCase));
			if (key == null) {
				return false;
			}
			
			gclid = Request.Query[gclidKey];
			// A parameter that is present but empty, as in "?gclid=", returns false and leaves the
			// session unchanged.
			if (string.IsNullOrEmpty(gclid)) {
				return false;
			}
		
			StoreGclidInsession(requestContext, gclid);
			return true;
		}

		public void StoreGclidInsession(CmsRequestContext requestContext, string value)
		{			
			requestContext.Session.Push(gclidKey, value);
		}
		public string GetGclidFromSession(CmsRequestContext requestContext)
		{
			return requestContext.Session.Pull(gclidKey);	
		}
	}
}
