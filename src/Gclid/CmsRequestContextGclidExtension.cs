/*
 * Exposes AdwordIdentifier on CmsRequestContext. Gclid passes requestContext.Storage a factory
 * that creates the identifier and runs ValidateAndSet on it, so a gclid in the query reaches the
 * session whenever that factory runs.
 */
using QuaraNo.Cms.Gclid;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Gclid
{
	public static class CmsRequestContextGclidExtension
	{			
		public static AdwordIdentifier Gclid(this CmsRequestContext requestContext)
		{
			return requestContext.Storage(() => {
				var gclid = new AdwordIdentifier();
				gclid.ValidateAndSet(requestContext);
				return gclid;
			});
		}		
		public static string GetGclidFromSession(this CmsRequestContext requestContext) {
			// Goes through Gclid first, so the query string may be checked before the session is
			// read.
			return requestContext.Gclid().GetGclidFromSession(requestContext);
		}
	}
}
