/*
 * Thrown by the single-id RecursiveAuthorizationsList when the id is not found in the
 * authorization list.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Authentication
{
    public class InvalidAuthenticationException : CmsExceptionBase
    {
        public InvalidAuthenticationException() { }
    }
}
