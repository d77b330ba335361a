/*
 * Exception that passes the HTTP unauthorized status code to its base.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    public class NotAuthenticatedException : CmsExceptionBase
    {
        public NotAuthenticatedException()
            : base(HttpStatusCodes.Client_ErrorUnauthorized)
        { }
    }
}
