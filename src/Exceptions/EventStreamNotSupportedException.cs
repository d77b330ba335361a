/*
 * A bad-request CMS exception for a client that cannot use event-stream responses, with a fixed
 * message.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Exceptions;

public class EventStreamNotSupportedException: CmsExceptionBase
{
    public EventStreamNotSupportedException() : base(HttpStatusCodes.HTTP_RESPONSE_BADREQUEST, "event-stream not supported")
    {
            
    }
}
