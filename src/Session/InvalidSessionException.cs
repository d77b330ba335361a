/*
 * Reports an unauthenticated request with HTTP 401 and ErrorNotAuthenticated as its message.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public class InvalidSessionException : CmsExceptionBase
    {
        public InvalidSessionException()
            : base(HttpStatusCodes.Unauthorized, "ErrorNotAuthenticated")
        {
        }
    }
}
