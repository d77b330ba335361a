using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.ErrorHandling
{
    /// <summary>
    /// base class for handling exceptions in cms
    /// </summary>
    public abstract class CmsExceptionHandlerResponseBase
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public CmsExceptionHandlerResponseBase()
        {
            
        }

        /// <summary>
        /// Default does nothing and leaves ExceptionHandled unset, so the container moves on to the
        /// next handler.
        /// </summary>
        public virtual void OnException(CmsRequestContext requestContext, ExceptionContext context)
        {
        }

        /// <summary>
        /// Get status code for exception
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public virtual int GetStatusCode(Exception exception)
        {
            // Any exception that is not a CmsExceptionBase maps to 500.
            int sc = StatusCodes.Status500InternalServerError;
            if (exception is CmsExceptionBase cmsexception)
            {
                // A CmsExceptionBase without its own status code also falls back to 500.
                sc = cmsexception.StatusCode ?? StatusCodes.Status500InternalServerError;
            }
            
            return sc;
        }
    }
}
