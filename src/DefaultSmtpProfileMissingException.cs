/*
 * Exception for a missing default SMTP profile, set up with the localization key for its error
 * text.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms
{
    public class DefaultSmtpProfileMissingException : CmsExceptionBase
    {
        public DefaultSmtpProfileMissingException() : base()
        {
            LocalizationKey = "error_default_smtp_profile_missing";
        }
    }
}
