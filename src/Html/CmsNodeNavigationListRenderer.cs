using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Routing;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.Html;

/// <summary>
/// Renders a node's children as nested ul/li/a lists, in the manner of H2NavigationListRecursive: only published nodes
/// the visitor may see, list articles left out, separators as plain items, and nodes of other kinds (profiles,
/// sections) contributing their children inline. Configure with SetOptions before each Render.
/// </summary>
public class CmsNodeNavigationListRenderer : ICmsNodeNavigationListRenderer
{
	protected readonly CmsRequestContext RequestContext;
	protected readonly IUrlHelper UrlHelper;
	protected readonly CmsIconContainer IconContainer;

	protected int MaxDepth;
	protected SiteNode Selected;
	protected IDictionary<string, object> HtmlAttributes;
	protected NavigationListOptions Options;
	protected Dictionary<string, string> RouteValue;

	public CmsNodeNavigationListRenderer(CmsRequestContext requestContext, IUrlHelper urlHelper, CmsIconContainer iconContainer)
	{
		RequestContext = requestContext;
		UrlHelper = urlHelper;
		IconContainer = iconContainer;
	}

	public virtual void SetOptions(int maxDepth, SiteNode selected, IDictionary<string, object> htmlAttributes, NavigationListOptions? options, Dictionary<string, string> routeValue)
	{
		MaxDepth = maxDepth;
		Selected = selected;
		HtmlAttributes = htmlAttributes;
		Options = options ?? 0;
		RouteValue = routeValue;
	}

	public virtual string Render(SiteNode node) => Render(node, 0);

	protected bool Has(NavigationListOptions option) => (Options & option) == option;

	static string Encode(string value) => HtmlEncoder.Default.Encode(value ?? string.Empty);

	protected virtual string Render(SiteNode node, int depth)
	{
		if (node?.Children == null) return string.Empty;
		var items = new List<string>();
		RenderItems(node, depth, items);
		if (items.Count == 0) return string.Empty;

		var attributes = new Dictionary<string, string>();
		if (depth == 0)
		{
			if (HtmlAttributes != null)
				foreach (var attribute in HtmlAttributes.Where(a => a.Value != null)) attributes[attribute.Key] = attribute.Value.ToString();
			attributes["data-generated"] = DateTime.Now.ToString("yyyyMMddHHmmss");
		}
		if (Has(NavigationListOptions.AddItemCountClass))
			attributes["class"] = (attributes.TryGetValue("class", out var css) ? css + " " : "") + "items-" + items.Count;

		return SimpleXmlTagGenerator.Create("ul", attributes, string.Concat(items), true, true);
	}

	/// <summary>
	/// Adds one li per visible child; children of nodes that are not shown as an item are added to the same list.
	/// </summary>
	protected virtual void RenderItems(SiteNode node, int depth, List<string> items)
	{
		foreach (var child in node.Children)
		{
			if (child.State != eNodeState.Publish) continue;
			if (!Has(NavigationListOptions.NoAuthorizationCheck) && !child.IsAuthorized(RequestContext)) continue;
			if (Has(NavigationListOptions.HideNodesNoIndex) && !child.AllowIndexing) continue;

			bool followChildren = (depth + 1) < MaxDepth && child.Children?.Count > 0;
			var text = Encode(child.TitleMenu ?? child.Title);
			if (Has(NavigationListOptions.PrependIcon)) text = $"<i class=\"{Encode(IconContainer.GetClassName(child.Icon ?? (int)eMenuIcons.app))}\"></i>" + text;
			if (Has(NavigationListOptions.EmbedInWrapper)) text = "<span>" + text + "</span>";

			string item;
			switch (child.ContentType)
			{
				case eNodeContentType.ListArticle:
					continue;
				case eNodeContentType.Seperator:
					// A separator with no children would be an empty heading.
					if (!(child.Children?.Count > 0)) continue;
					item = text;
					break;
				case eNodeContentType.Profiler:
				case eNodeContentType.Partial:
				case eNodeContentType.Section:
				case eNodeContentType.CmsPageAlternate:
					// Not an item of its own: its children join this list, unless profiles are not to be followed.
					if (followChildren && !(child.ContentType == eNodeContentType.Profiler && Has(NavigationListOptions.DontFollowProfilesInline)))
						RenderItems(child, depth, items);
					continue;
				default:
					// The articles below a list are not menu items.
					if (child.ContentType == eNodeContentType.List) followChildren = false;
					var href = RouteValue == null ? UrlHelper.Action(child) : UrlHelper.Action(child, RouteValue);
					var link = new Dictionary<string, string> { ["href"] = href };
					var title = child.Title ?? child.TitleMenu;
					if (Has(NavigationListOptions.ForceTitle) || (title != null && title != child.TitleMenu)) link["title"] = title;
					if ((Has(NavigationListOptions.AbsolutePathToTargetNew) && !href.StartsWith("/"))
						|| (Has(NavigationListOptions.RedirectNodeTargetnew) && (child is RedirectNode || child.ContentType == eNodeContentType.Redirect)))
						link.AddOrReplace("target", "_blank").AddOrReplace("rel", "noopener");
					item = SimpleXmlTagGenerator.Create("a", link, text, true, true);
					break;
			}

			bool selected = ReferenceEquals(child, Selected) || (Selected?.Id != null && Selected.Id == child.Id);
			items.Add((selected ? "<li class=\"selected\">" : "<li>") + item + (followChildren ? Render(child, depth + 1) : "") + "</li>");
		}
	}
}
