/*
 * Exception for a rejected file type, passing an internal server error status to its base.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Media
{
    public class CmsInvalidFiletypeException : CmsExceptionBase
    {
        public CmsInvalidFiletypeException() : base(HttpStatusCodes.InternalServerError)
        {
        }
    }
}
