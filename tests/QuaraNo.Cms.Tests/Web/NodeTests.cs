using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

[Collection("Site")]
public class NodeTests(TestSite site)
{
    /// <summary>
    /// Resolves the container again on each call, so a call after a save sees the new node, as the
    /// draft check relies on.
    /// </summary>
    static NodeContainer Tree(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<SiteStructureHelper>().Container();

    // J21: the cached site tree finds nodes by id, url, label and domain, follows changes, and gives a node's page model
    [Fact]
    public void SiteTreeLookupsAndPageModel()
    {
        using var scope = site.Online("/about", out var rc);
        var tree = Tree(scope);
        var about = tree.NodeById(site.About.Id);
        // "ABOUT" in capitals still finds the node, so URL lookup ignores case.
        Assert.Same(about, Assert.Single(tree.FindByUrl(site.Domain, "ABOUT")));
        Assert.Same(about, tree.NodeByLabel(site.Domain, "about"));
        Assert.Same(tree.NodeById(site.Home.Id), Assert.Single(tree.GetRootNodes(site.Domain)));
        // An id 100 above the site's domain stands for a domain that has no nodes.
        var otherDomain = new DomainEntity { Id = site.Domain.Id + 100 };
        Assert.Empty(tree.FindByUrl(otherDomain, "about"));
        Assert.Null(tree.NodeByLabel(otherDomain, "about"));
        Assert.True(about.IsAuthorized(rc));

        var model = about.GetViewNodeModel(rc);
        Assert.Equal(("About us", eNodeArticleFormat.Markdown), (model.PageTitle, model.ArticleFormat));

        // A draft child of Home is saved directly as an entity, bypassing any helper.
        using (var eh = EntityHelper.Create())
            new NodeEntity { PkId = site.Home.Id, Label = "draft", Url = "draft", Title = "Draft", ContentType = eNodeContentType.CmsPage, State = eNodeState.Draft, DateCreated = DateTime.Now, DateModified = DateTime.Now.AddSeconds(1) }.Save(eh);
        var draft = Tree(scope).NodeByLabel(site.Domain, "draft");
        Assert.NotNull(draft);
        // The draft is in the tree but cannot be viewed: asking for its page model throws
        // PageNotFoundException.
        Assert.Throws<PageNotFoundException>(() => draft.GetViewNodeModel(rc));
    }

    // J22: navigation lists of published children mark the selected node; breadcrumbs lead from home, also as schema.org
    [Fact]
    public void NavigationAndBreadcrumbs()
    {
        using var scope = site.Online("/about", out var rc);
        var tree = Tree(scope);
        var (home, about) = (tree.NodeById(site.Home.Id), tree.NodeById(site.About.Id));
        var html = site.Html(scope, new object());
        // Lists Home's children two levels deep, with About marked as selected.
        var nav = html.NavigationList(home, 2, about).ToString();
        Assert.Contains("<li class=\"selected\"><a href=\"/about\">About us</a></li>", nav);
        // A separator renders its menu title as HTML-encoded text, not as a link, with its
        // children in a nested list.
        var separator = new StaticSiteNode { ContentType = eNodeContentType.Seperator, State = eNodeState.Publish, TitleMenu = "Q&A <i>", Children = [about] };
        var h2 = html.H2NavigationList(new DummySiteNode { Children = [separator] }, 2).ToString();
        Assert.Equal((true, true), (h2.Contains("<li>Q&amp;A &lt;i&gt;<ul>"), h2.Contains(">About us</a>")));
        // The draft's title must not appear, because only published children are listed.
        Assert.DoesNotContain("Draft", nav);
        // About's crumbs hold only Home; the node itself is not rendered.
        Assert.Equal("<ul class=\"breadcrumbs\"><li><a href=\"/\" title=\"Home\">Home</a></li></ul>", html.Breadcrumbs(about.GetParentListCustomHome(home)).ToString());
        var crumbs = home.GetSchemaOrgBreadcrumbs(rc, about);
        Assert.Equal("BreadcrumbList", crumbs.Type);
        // Schema.org items carry absolute URLs, and positions start at 1.
        Assert.Equal(("https://www.test.local/", "Home", 1), (crumbs.itemListElement[0].Item.Id, crumbs.itemListElement[0].Item.Name, crumbs.itemListElement[0].Position));
        // For Home itself there is no trail, so null.
        Assert.Null(home.GetSchemaOrgBreadcrumbs(rc, home));
    }

    // J16: canonical URLs use the domain's DNS entry and protocol, for paths, nodes and public files; absolute URLs stay as they are
    [Fact]
    public void CanonicalUrls()
    {
        using var scope = site.Scope(out var rc);
        var url = scope.ServiceProvider.GetRequiredService<IUrlHelper>();
        Assert.Equal("https://www.test.local/about", url.Canonical(rc, "about"));
        // "./a/b" and "" resolve against the site root, while an absolute URL is left as is.
        Assert.Equal("https://www.test.local/a/b", url.Canonical(rc, "./a/b"));
        Assert.Equal("https://www.test.local/", url.Canonical(rc, ""));
        Assert.Equal("http://elsewhere.local/x", url.Canonical(rc, "http://elsewhere.local/x"));
        Assert.Equal("https://www.test.local/about", url.CanonicalByNode(rc, Tree(scope).NodeById(site.About.Id)));
        var info = site.Services.GetRequiredService<QuaraNo.Cms.Common.CmsApplicationInfo>();
        // A file in the public cache maps to /cache/ under the domain.
        Assert.Equal("https://www.test.local/cache/a.png", url.Canonical(rc, new FileInfo(Path.Combine(info.PublicCachePath, "a.png"))));
        Assert.Equal("https://www.test.local/", url.Canonical(rc, new FileInfo(Path.Combine(info.MediaPath, "a.png")))); // private: no address of its own
    }

    // J23: article text is rendered by its format: Html with ~ links resolved, Markdown, Text encoded, BBCode, partial view
    [Fact]
    public void ArticleTextByFormat()
    {
        using var scope = site.Online("/", out var rc);
        var tree = Tree(scope);
        var html = site.Html(scope, new object());
        // Home's HTML article has its ~ link resolved to /about.
        Assert.Equal("<p><a href=\"/about\">About</a></p>", html.ParseViewModel(tree.NodeById(site.Home.Id).GetViewNodeModel(rc)).ToString());
        var markdown = html.ParseViewModel(tree.NodeById(site.About.Id).GetViewNodeModel(rc)).ToString();
        Assert.Contains("<strong>About</strong>", markdown);
        Assert.Contains("href=\"/\"", markdown);
        // Text format encodes markup instead of rendering it.
        Assert.Equal("&lt;b&gt;x&lt;/b&gt;", html.ParseViewModel(eNodeArticleFormat.Text, "<b>x</b>", null, null).ToString());
        Assert.Contains(">x</", html.ParseViewModel(eNodeArticleFormat.BBCode, "[b]x[/b]", null, null).ToString());
        Directory.CreateDirectory(Path.Combine(site.Root, "Views", "Content"));
        File.WriteAllText(Path.Combine(site.Root, "Views", "Content", "Article.cshtml"), "<i>article @Model</i>");
        // For PartialView only the first line is the view path; "not the view" after it is
        // ignored, and "m" is the model.
        Assert.Equal("<i>article m</i>", html.ParseViewModel(eNodeArticleFormat.PartialView, "~/Views/Content/Article.cshtml\nnot the view", null, "m").ToString());
    }
}
