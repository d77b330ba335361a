/*
 * Lets actions run only on application profiles up to Beta in the profile enum's order. On any
 * other profile it throws PageNotFoundException before the action runs, so the action looks
 * nonexistent.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Controllers {
	/// <summary>
	/// Allows access for DEBUG and BETA environment only
	/// </summary>
	public class DebugOrBetaEnvironmentAttribute : ActionFilterAttribute {
		public override void OnActionExecuting(ActionExecutingContext filterContext) {			
			var requestContext = filterContext.RequestContext();

			if (!this.AccessAllowed(requestContext.ApplicationInfo().ApplicationProfile)) {				
				throw new PageNotFoundException();
			}			
		}

		public bool AccessAllowed(CmsApplicationProfile profile) {
			return profile <= CmsApplicationProfile.Beta;
		}
	}
}
