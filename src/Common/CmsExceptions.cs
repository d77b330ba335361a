/*
 * Exception types that carry an HTTP status code and a localization key for CMS error handling.
 * The base class reports LocalizationKey as Message whenever one is set, so subclasses that preset
 * a key surface that key instead of the text passed to their constructor.
 */
using System;
using QuaraNo.Common;
namespace QuaraNo.Cms.Common
{
    public abstract class CmsExceptionBase : Exception
    {
        public virtual int? StatusCode { get; set; }
        
        public virtual bool RequiresJsonResponse { get; set; }

        public virtual string LocalizationKey { get; set; }

        public virtual string Action { get; set; }

        public virtual string LogMessage { get; set; }

        public CmsExceptionBase() : base()
        {
            this.Action = null;
        }

        public CmsExceptionBase(string msg) : base(msg)
        {
            this.Action = null;
        }

        public CmsExceptionBase(HttpStatusCodes statuscode) : base()
        {
            this.StatusCode = (int)statuscode;
            this.Action = null;
        }

        public CmsExceptionBase(HttpStatusCodes statuscode,  Exception ex) : base(ex.Message, ex)
        {
            this.StatusCode = (int)statuscode;
            this.Action = null;
        }

        public CmsExceptionBase(HttpStatusCodes statuscode, string msg) : base(msg)
        {
            this.StatusCode = (int)statuscode;
            this.Action = null;
        }

        public CmsExceptionBase(HttpStatusCodes statuscode, string msg, Exception ex) : base(msg, ex)
        {
            this.StatusCode = (int)statuscode;
            this.Action = null;
        }

        /// <summary>
        /// Example: InvalidRequestException("bad id") reports the ErrorInvalidRequest resource
        /// value as its Message because its key is preset; clearing LocalizationKey brings back
        /// "bad id".
        /// </summary>
        public override string Message
        {
            get
            {
                if (!string.IsNullOrEmpty(this.LocalizationKey))
                {
                    return this.LocalizationKey;
                }
                return base.Message;
            }
        }
    }

    public class ForbiddenException : CmsExceptionBase
    {
        public ForbiddenException() : base(HttpStatusCodes.Forbidden) {}
    }

    public class InvalidRequestException : CmsExceptionBase
    {
        public override string LocalizationKey { get; set; } = Resources.CmsMessages.ErrorInvalidRequest;

        public InvalidRequestException() : base(HttpStatusCodes.BadRequest) {}
        public InvalidRequestException(string msg) : base(HttpStatusCodes.BadRequest, msg) {}
        public InvalidRequestException(Exception exception) : base(HttpStatusCodes.BadRequest, exception) {}
    }

    public class NotAuthorizedException : CmsExceptionBase
    {
        public override string LocalizationKey { get; set; } = "ErrorNotAuthorizedException";
        /// <summary>
        /// Maps to Forbidden, not Unauthorized, and uses "ErrorNotAuthorizedException" as both key
        /// and message.
        /// </summary>
        public NotAuthorizedException() : base(HttpStatusCodes.Forbidden, "ErrorNotAuthorizedException") { }
    }

    public class PageExpiredException : CmsExceptionBase
    {
        /// <summary>
        /// An expired page is reported as NotFound. "ErrorPageExpired" goes in as the message text,
        /// while LocalizationKey stays unset.
        /// </summary>
        public PageExpiredException() : base(HttpStatusCodes.NotFound, "ErrorPageExpired") { }
        public PageExpiredException(Exception ex) : base(HttpStatusCodes.NotFound, "ErrorPageExpired", ex) {}
    }

    public class PageNotFoundException : CmsExceptionBase
    {
        public PageNotFoundException() : base(HttpStatusCodes.NotFound) {
            this.LocalizationKey = "ErrorPageNotFound";
         }
    }
    
    /// <summary>
    /// The true flag on Obsolete makes any use of this type a compile error.
    /// </summary>
    [Obsolete("Use NotAuthorizedException instead", true)]
    public class __NotAuthenticatedException : CmsExceptionBase
    {
        public __NotAuthenticatedException() : base(HttpStatusCodes.Unauthorized){}
    }

}
