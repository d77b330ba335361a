/*
 * Supplies optional HTML for the end of a page head, using the HTML helper, request context and
 * node model.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms;

public interface ICmsConfigureViewHelperRenderEndOfHead
{
	IHtmlContent? RenderEndOfHead(IHtmlHelper htmlHelper,CmsRequestContext requestContext,ViewNodeModel model);
}
