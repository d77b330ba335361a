/*
 * Exposes the CMS request context a controller runs under.
 */
namespace QuaraNo.Cms.Controllers
{
    public interface ICmsRequestContextController
    {
        CmsRequestContext RequestContext { get; }
    }
}
