/*
 * Reports a request that needs a signed-in account, with HTTP 401 and ErrorNotSignedIn as both
 * message and localization key.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public class NotSignedInException : CmsExceptionBase
    {
        public override string LocalizationKey { get; set; } = "ErrorNotSignedIn";

        public NotSignedInException()
            : base(HttpStatusCodes.Unauthorized, "ErrorNotSignedIn")
        {
        }
    }
}
