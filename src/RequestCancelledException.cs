using System;
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms
{
    /// <summary>
    /// HTTP 499 is returned to the client.
    /// It means that the requesting client closed the connection before the server could reply with the answer.
    /// </summary>
    public class RequestCancelledException : CmsExceptionBase
    {
        /// <summary>
        /// This constructor uses the base class default status, not 499.
        /// </summary>
        public RequestCancelledException()
        {
        }
        /// <summary>
        /// Raises the wrapped exception as status 499, which is outside the standard set, hence the
        /// cast.
        /// </summary>
        public RequestCancelledException(Exception ex) : base((HttpStatusCodes)499, ex)
        {
        }
    }
}
