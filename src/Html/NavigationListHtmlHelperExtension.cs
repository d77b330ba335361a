/*
 * Renders site-node trees as nested HTML lists for views. Most overloads normalise their arguments
 * and hand off to NavigationListRecursive: a view model becomes its node, an anonymous attribute
 * object becomes a dictionary, and a bare list becomes a wrapper root. NavigationListRecursive
 * configures a renderer taken from request services and lets it produce the markup.
 * H2NavigationList instead builds the markup itself by recursing through children, emitting an
 * h2-wrapped link for each published page and nesting each child's list inside that page's li.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.Html {
	public static class NavigationListHtmlHelperExtension {
		public static HtmlString NavigationListWithIcon(this IHtmlHelper htmlHelper, SiteNode node, int depth) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, null, 0, htmlHelper.RequestContext(), null, NavigationListOptions.PrependIcon, null));
		}

		public static HtmlString NavigationListWithIcon(this IHtmlHelper htmlHelper, SiteNode node, int depth, ViewNodeModel currentNode) {
			// A null node yields a null HtmlString instead of an empty one.
			if (node == null) {
				return null;
			}
			return new HtmlString(NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, currentNode?.Node, 0, htmlHelper.RequestContext(), null, NavigationListOptions.PrependIcon, null));
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, null, 0, htmlHelper.RequestContext(), null, null, null));
		}


		/// <summary>
		/// Unwraps the view model so the SiteNode overloads decide the selection; a null model
		/// selects nothing.
		/// </summary>
		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, ViewNodeModel currentNode) {
			return htmlHelper.NavigationList(node, depth, currentNode?.Node);
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, ViewNodeModel currentNode, NavigationListOptions options) {
			return htmlHelper.NavigationList(node, depth, currentNode?.Node, options);
		}
		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, ViewNodeModel currentNode, object htmlAttributes) {
			return htmlHelper.NavigationList(node, depth, currentNode?.Node, htmlAttributes);
		}
		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, SiteNode selected) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, selected, 0, htmlHelper.RequestContext(), null, null, null));
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, SiteNode selected, object htmlAttributes) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, selected, 0, htmlHelper.RequestContext(), HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes), null, null));
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, SiteNode selected, NavigationListOptions options) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, selected, 0, htmlHelper.RequestContext(), null, options, null));
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth, SiteNode selected, object htmlAttributes, NavigationListOptions options) {
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), node, depth, selected, 0, htmlHelper.RequestContext(), HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes), options, null));
		}

		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, List<SiteNode> nodes, int depth, SiteNode selected) {
			return htmlHelper.NavigationList(nodes, depth, selected, null);
		}


		public static HtmlString NavigationList(this IHtmlHelper htmlHelper, List<SiteNode> nodes, int depth, SiteNode selected, object htmlAttributes) {
			// The nodes become the Children of a placeholder root, so they render as that root's
			// children through the same single-node path.
			DummySiteNode rootNode = new DummySiteNode() { Children = nodes };
			return new HtmlString( NavigationListRecursive(htmlHelper.UrlHelper(), rootNode, depth, selected, 0, htmlHelper.RequestContext(), HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes), null, null));
		}

		public static string NavigationListRecursive(IUrlHelper urlHelper, SiteNode node, int maxDepth, SiteNode selected, int depth, CmsRequestContext currentRequest, IDictionary<string, object> htmlAttributes, NavigationListOptions? options, Dictionary<string, string> routeValue) {
			// SetOptions must run before Render on the same resolved instance, because Render
			// receives only the node.
			ICmsNodeNavigationListRenderer renderer = urlHelper.GetService<ICmsNodeNavigationListRenderer>();
			renderer.SetOptions(maxDepth, selected, htmlAttributes, options, routeValue);
			return renderer.Render(node);
		}

		public static T GetService<T>(this IUrlHelper urlHelper) {
			// The Microsoft.Extensions.DependencyInjection GetService<T> extension returns default
			// when T is not registered for the request.
			return urlHelper.ActionContext.HttpContext.RequestServices.GetService<T>();
		}

		public static HtmlString H2NavigationList(this IHtmlHelper htmlHelper, SiteNode node, int depth) {
			return new HtmlString( H2NavigationListRecursive(node, depth, null, 0, htmlHelper.RequestContext(), null, null, htmlHelper.UrlHelper()));
		}


		/// <summary>
		/// Each call renders one level: a ul of the node's children. Deeper levels come from
		/// recursive calls, whose output is embedded inside the parent's li.
		/// </summary>
		public static string H2NavigationListRecursive(SiteNode node, int maxDepth, SiteNode selected, int depth, CmsRequestContext requestContext, IDictionary<string, object> htmlAttributes, NavigationListOptions? options, IUrlHelper urlHelper) {
			// AbsolutePathToTargetNew is a flag, so it is tested with a bitwise AND against the combined
			// options.
			bool openInNewWindow = options != null && (options.Value & NavigationListOptions.AbsolutePathToTargetNew) > 0;
			if (node == null || node.Children == null) {
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (var child in node.Children) {
				// Children the request may not see are skipped, along with their whole subtree.
				if (child.IsAuthorized(requestContext)) {
					bool listItemAdded = false;
					switch (child.ContentType) {
						case eNodeContentType.List:
						case eNodeContentType.ListArticle:
							// List nodes are dropped together with their descendants, because
							// continue also bypasses the recursion below.
							continue;
						case eNodeContentType.Seperator:
							// A separator becomes a plain-text li heading only when it is
							// published and has children. Its menu title is HTML-encoded because
							// it is appended raw.
							if (child.State != eNodeState.Publish || child.Children == null || child.Children.Count == 0) {
								continue;
							}
							
							sb.Append("<li>").Append( WebUtility.HtmlEncode(child.TitleMenu) );
							listItemAdded = true;
							break;
						case eNodeContentType.CmsPage:
						case eNodeContentType.Link:
						case eNodeContentType.HtmlPage:
						case eNodeContentType.Action:
							if (child.State != eNodeState.Publish) {
								continue;
							}

							// Selection uses object identity, so an equal-looking copy of the
							// selected node is not marked.
							bool selectedNode = ReferenceEquals(child, selected);

							attributes.Clear();
							var action = urlHelper.Action(child);
							attributes.Add("href", action);
							// When the flag is set, only URLs that do not start with "/" get the
							// target and rel attributes; site-relative links open in the same
							// window.
							if (openInNewWindow && !action.StartsWith("/")) {
								attributes.AddNoneExisting("target", "new")
									.AddOrReplace("rel", "noopener");
							}


							switch (child.ContentType ) {
								case eNodeContentType.Link:
									attributes.Add("title", child.TitleMenu ?? child.Title );
									break;
								default:
									attributes.Add("title", child.Title);
									break;
							}
							
							// For the selected node this yields roughly <li
							// class="selected"><h2><a href=... title=...>Menu</a></h2>. The li
							// stays open until after any nested list has been appended.
							sb.AppendFormat("<li{0}>", selectedNode ? " class=\"selected\"" : string.Empty)
								.Append( SimpleXmlTagGenerator.Create(
									"h2",
									SimpleXmlTagGenerator.Create( "a", attributes, child.TitleMenu ?? child.Title, false, true), true, true)
								);
							
							listItemAdded = true;
							break;
					}

					// Example: with maxDepth 2, the root call at depth 0 recurses into its
					// children at depth 1. Their own children are not rendered, because 1 + 1 < 2
					// fails. Nested calls get no htmlAttributes, so class and style apply only to
					// the outer ul.
					if (child.Children != null && child.Children.Count > 0 && (depth + 1) < maxDepth) {
						sb.Append( H2NavigationListRecursive(child, maxDepth, selected,depth + 1, requestContext, null, options, urlHelper));
					}

					// A child whose content type matches no case still contributes its nested
					// list, just without an enclosing li.
					if (listItemAdded) {
						sb.Append("</li>");
					}
				}
			}

			if (sb.Length > 0) {
				// The variable is reused for the ul's own attributes. It stays null when no usable
				// htmlAttributes are present and depth is not 0.
				attributes = null;
				if (htmlAttributes != null) {
					foreach (var attributeName in htmlAttributes.Keys) {
						// Values that are not non-empty strings are ignored. Only keys that map to
						// Class or Style become attributes; any other value adds nothing.
						string attributeValue = htmlAttributes[attributeName] as string;
						if (!string.IsNullOrEmpty(attributeValue)) {
							if (attributes == null) {
								attributes = new Dictionary<string, string>();
							}

							switch (attributeName.To<NavigationListAttribute>()) {
								case NavigationListAttribute.Class:
									attributes.Add("class", attributeValue);
									break;
								case NavigationListAttribute.Style:
									attributes.Add("style", attributeValue);
									break;
							}
						}
					}
				}
				

				// Only the outermost ul is stamped with the local generation time in
				// yyyyMMddHHmmss form.
				if (depth == 0) {
					if (attributes == null) {
						attributes = new Dictionary<string, string>();
					}
					
					attributes.Add( "data-generated", DateTime.Now.ToString("yyyyMMddHHmmss"));
				}
				
				return SimpleXmlTagGenerator.Create("ul", attributes, sb.ToString(), true, true );
			}
			return string.Empty;
		}
	}


}
