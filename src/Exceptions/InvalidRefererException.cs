/*
 * A bad-request CMS exception with the fixed message "Invalid referer".
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Exceptions;

public class InvalidRefererException: CmsExceptionBase
{
    public InvalidRefererException() : base(HttpStatusCodes.HTTP_RESPONSE_BADREQUEST, "Invalid referer")
    {
            
    }
}
