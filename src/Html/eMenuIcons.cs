using QuaraNo.Cms.Portal;

namespace QuaraNo.Cms.Html;

/// <summary>
/// Menu icons as ids of the shared CmsIconContainer lookup, in which FancyButtonIcon holds offset 0; app is the
/// icon of a node that has none of its own.
/// </summary>
public enum eMenuIcons
{
	app = (int)FancyButtonIcon.Default
}
