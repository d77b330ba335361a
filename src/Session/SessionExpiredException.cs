/*
 * Reports an expired session with the SessionExpired status code and ErrorSessionExpired as both
 * message and localization key.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public class SessionExpiredException : CmsExceptionBase
    {
        public override string LocalizationKey { get; set; } = "ErrorSessionExpired";

        public SessionExpiredException()
            : base(HttpStatusCodes.SessionExpired, "ErrorSessionExpired")
        {
        }
    }
}
