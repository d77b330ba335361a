/*
 * Treats a session cookie as usable only when it exists and both its Id and Random are set; a null
 * cookie or either value missing yields false.
 */
namespace QuaraNo.Cms.Session;

public static class SessionCookieModelExtension
{
    public static bool HasValue(this CmsSessionCookieModel cookie)
    {
        if (cookie != null)
        {
            if (cookie.Id.HasValue && cookie.Random.HasValue)
            {
                return true;
            }
        }

        return false;
    }
}
