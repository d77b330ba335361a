/*
 * Checks select lists built from enums, dictionaries, entities and the node tree, then the
 * auto-load-more widget and the paged JSON behind it. Each test opens an Online request scope on
 * the test domain and builds an HtmlHelper from it. The second test also builds a RowsController
 * by hand on that request's HttpContext, giving it a ControllerContext and a UrlHelper so that
 * Autoload can run and resolve row URLs without MVC's pipeline.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.Nodes;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

[Collection("Site")]
public class ListTests(TestSite site)
{
    /// <summary>
    /// Red's Display name becomes its text; Green falls back to its member name.
    /// </summary>
    public enum Color { [Display(Name = "Bright red")] Red, Green }
    /// <summary>
    /// A row with Url "1" comes back as "/rows/1": the prefix is prepended and "~" is resolved by
    /// the controller's UrlHelper.
    /// </summary>
    public class Row { public uint Id { get; set; } [UrlPrefix(Prepend = "~/rows/")] public string Url { get; set; } }
    class Pager : iPagerModel { public uint? Page { get; set; } public uint? PageSize { get; set; } public DateTime? Hash { get; set; } }
    class RowsController(CmsRequestContext rc) : CmsRequestContextControllerBase(rc)
    {
        public IActionResult Rows(List<Row> rows, iPagerModel pager) => Autoload(rows, pager);
    }

    // J19: select lists from enums (display names), dictionaries, entity collections and the node tree, and their option markup
    [Fact]
    public void SelectLists()
    {
        using var scope = site.Online("/", out _);
        var lists = site.Html(scope, new object()).SelectList();
        // With true, an empty first item with a null value comes before the enum members.
        Assert.Equal([("", null), ("Bright red", "Red"), ("Green", "Green")], lists.FromEnum<Color>(true).Select(i => (i.Text ?? "", i.Value)));
        // With these flags there is no empty item and Red's text is its member name, not its
        // Display name; the list Red, Green is reversed here to Green, Red.
        Assert.Equal(["Green", "Red"], lists.FromEnum<Color>(false, true).Select(i => i.Text).Reverse());
        Assert.Equal(("one", "1"), lists.FromDictionary(new Dictionary<int, string> { [1] = "one" }).Select(i => (i.Text, i.Value)).Single());
        var domains = lists.FromCollection([site.Domain], DomainFields.Id, DomainFields.Name);
        Assert.Equal((site.Domain.Id.ToString(), "test"), (domains[0].Value, domains[0].Text));
        var tree = scope.ServiceProvider.GetRequiredService<SiteStructureHelper>().Container();
        // Texts are the node title followed by its content type in brackets; About, one level
        // below Home, carries a ".." prefix.
        var nodes = lists.NodeModelList([tree.NodeById(site.Home.Id)], false);
        Assert.Equal("Home [CmsPage]", nodes[0].Text);
        Assert.Contains(nodes, n => n.Text == "..About us [CmsPage]" && n.Value == site.About.Id.ToString());
        // An item with an empty value gets an option without a value attribute.
        Assert.Equal("<option value=\"1\">one</option><option>none</option>", new List<SelectListItem> { new("one", "1"), new("none", "") }.ListToOptions());
    }

    // J20: the auto-load-more widget renders its options with a form resolved by its view's id; pages come back as JSON with End
    [Fact]
    public void AutoLoadMoreWidgetAndPagedJson()
    {
        using var scope = site.Online("/", out var rc);
        // ViewPathID turns "~/Views/Rows/Edit.cshtml" into the id views_rows_edit that the script
        // passes to resolveForm.
        var script = site.Html(scope, new object()).AutoLoadMoreForm<Row>("#rows").Action("/rows/page").ResolveForm(DynamicFormHelper.ViewPathID("~/Views/Rows/Edit.cshtml")).AllowNew(true).Render().ToString();
        Assert.StartsWith("$(\"#rows\").autoLoadMoreForm({", script);
        Assert.Contains("\"url\":\"/rows/page\"", script);
        Assert.Contains("resolveForm('views_rows_edit')", script);
        Assert.Contains("\"allowNew\":true", script);

        // The cast works because Online builds an online request context around its
        // DefaultHttpContext.
        var http = ((CmsOnlineRequestContext)rc).Context;
        var actionContext = new ActionContext(http, new Microsoft.AspNetCore.Routing.RouteData(), new Microsoft.AspNetCore.Mvc.Controllers.ControllerActionDescriptor());
        var controller = new RowsController(rc) { ControllerContext = new ControllerContext(actionContext) };
        controller.Url = scope.ServiceProvider.GetRequiredService<Microsoft.AspNetCore.Mvc.Routing.IUrlHelperFactory>().GetUrlHelper(actionContext);
        // Page 1 with PageSize 2 and two rows is a full page, so End stays false; the second row
        // has no Url.
        var full = (AutoloadResponseResult<Row>)((JsonResult)controller.Rows([new Row { Id = 1, Url = "1" }, new Row { Id = 2 }], new Pager { Page = 1, PageSize = 2 })).Value;
        Assert.Equal((true, (uint?)1, false, "/rows/1"), (full.Succes, full.Page, full.End, full.Data.First().Url));
        Assert.NotNull(full.Hash);
        // Page 2 holds one row, fewer than PageSize 2, so End is true.
        var last = (AutoloadResponseResult<Row>)((JsonResult)controller.Rows([new Row { Id = 3 }], new Pager { Page = 2, PageSize = 2 })).Value;
        Assert.True(last.End);
        // Without a pager the request is refused with InvalidRequestException.
        Assert.Throws<InvalidRequestException>(() => controller.Rows([], null));
    }
}
