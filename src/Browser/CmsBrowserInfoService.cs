/*
 * Turns a user agent string into the browser's label, version, family and support state.
 */
namespace QuaraNo.Cms.Browser
{
    public interface CmsBrowserInfoService
    {
        CmsBrowserInfo GetBrowserInfo(string userAgent);
    }
}
