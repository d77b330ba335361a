/*
 * Describes a portal node by name, icon, page group, tab group and hidden flag.
 */
namespace QuaraNo.Cms.Portal;
public interface ICmsPortalNodeAttribute
{
    string Name { get; }
    FancyButtonIcon Icon { get; }
    CmsPageGroup Group { get; }
    string Tabgroup { get; }
    bool Hide { get; }
}
