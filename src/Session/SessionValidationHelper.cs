using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public class SessionValidationHelper
    {
        public static bool IsValid(CmsRequestContext requestContext, SessionRequestValidationModel model)
        {
            return ((model.A != null
                && requestContext.Account != null
                && model.A == requestContext.Account.Id) || (model.I > 0 && model.I == requestContext.Session.SessionId));
        }
    }
}
