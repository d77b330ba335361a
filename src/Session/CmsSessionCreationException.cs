/*
 * Thrown when a new session row cannot be saved, carrying HTTP 500 and a fixed message.
 */
using QuaraNo.Common;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public class CmsSessionCreationException : CmsExceptionBase
    {
        public CmsSessionCreationException()
            : base(HttpStatusCodes.InternalServerError, "Can't create new session")
        {
        }
    }
}
