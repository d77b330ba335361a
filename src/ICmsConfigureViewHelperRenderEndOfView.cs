/*
 * Supplies optional HTML for the end of a view, using the HTML helper, request context and node
 * model.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms;

public interface ICmsConfigureViewHelperRenderEndOfView
{
	IHtmlContent? RenderEndOfView(IHtmlHelper htmlHelper, CmsRequestContext requestContext,ViewNodeModel model);
}
