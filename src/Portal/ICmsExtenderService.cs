/*
 * Declares registration and lookup of tab extensions keyed by a location, which is given either as
 * a CmsExtenderViewLocation or as any object.
 */
namespace QuaraNo.Cms.Portal;
public interface ICmsExtenderService
{
    /// <summary>
    /// The generic overloads require T to have a public parameterless constructor.
    /// </summary>
    void RegisterTab<T>(CmsExtenderViewLocation location, string label, string viewPath) where T : new();
    void RegisterTab<T>(CmsExtenderViewLocation location, string label, string urlDetailsNew, string urlDetails, string viewPath) where T : new();
    void RegisterTab<T>(object location, string label, string urlDetails, string viewPath) where T : new();
    void RegisterTab<T>(CmsExtenderViewLocation location, string label, string urlDetails, string viewPath) where T : new();
    void RegisterTab<T>(object location, string label, string urlDetailsNew, string urlDetails, string viewPath) where T : new();
    void RegisterTab(CmsExtenderViewLocation location, TabContainer tab);
    void RegisterTab(object location, TabContainer tab);

    /// <summary>
    /// Returns the TabContainer entries registered under the given location.
    /// </summary>
    List<TabContainer> GetTabExtensions(CmsExtenderViewLocation location);
    List<TabContainer> GetTabExtensions(object location);
}
