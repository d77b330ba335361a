/*
 * Tests, on a shared site fixture, three areas: the compiled Razor view declared by the assembly
 * attribute is discovered with its path, model type and attribute; the literal and cms-cache tag
 * helpers render as expected; and notification cards reach their recipients. The view test must
 * register the test assembly as application parts and force the descriptor cache to rebuild before
 * querying, or the view is unknown. The cache and card tests work through the site's scoped
 * services and save entities to its database.
 */
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.Hosting;
using Microsoft.AspNetCore.Razor.TagHelpers;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Cards;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.TagHelpers;
using QuaraNo.Cms.Views;
using QuaraNo.Orm.Entities;
using Xunit;

[assembly: RazorCompiledItem(typeof(QuaraNo.Cms.Tests.Web.EditRowView), "mvc.1.0.view", "/Views/Rows/Edit.cshtml")]

namespace QuaraNo.Cms.Tests.Web;

/// <summary>
/// The tests expect the view descriptor to report this type as the view's ModelType.
/// </summary>
public class RowModel { public string Name { get; set; } }

/// <summary>What Razor compiles ~/Views/Rows/Edit.cshtml (with @attribute [DynamicFormView]) into.</summary>
[RazorCompiledItemMetadata("Identifier", "/Views/Rows/Edit.cshtml"), DynamicFormView(NestedDataBinding = DynamicFormNestedDataBinding.Inherit)]
public class EditRowView : RazorPage<RowModel>
{
    public IHtmlHelper<RowModel> Html { get; private set; }
    /// <summary>
    /// Rendering produces nothing because the tests only inspect the page's metadata.
    /// </summary>
    public override Task ExecuteAsync() => Task.CompletedTask;
}

/// <summary>
/// Every test in the "Site" collection shares one TestSite, so parts added and entities saved here
/// stay for later tests.
/// </summary>
[Collection("Site")]
public class ViewPartsTests(TestSite site)
{
    /// <summary>
    /// Has no attribute and serves only as the type argument that keys a card definition.
    /// </summary>
    class Reminder { }
    /// <summary>
    /// The attribute ties this definition to the "j34-editors" group, whose members then receive
    /// its cards.
    /// </summary>
    [CartDefinition("j34-editors", Related = CardsDefinitionRelates.General)] class EditorsNotice { }

    /// <summary>
    /// The child content is set as HTML, so it is returned without encoding when a tag helper reads
    /// it.
    /// </summary>
    static TagHelperOutput Output(string tag, string child)
        => new(tag, [], (_, _) => Task.FromResult<TagHelperContent>(new DefaultTagHelperContent().SetHtmlContent(child)));
    static readonly TagHelperContext Context = new([], new Dictionary<object, object>(), "x");

    /// <summary>The test assembly as the site's own (as the entry assembly of a site is): its controllers and compiled views.</summary>
    internal static void AddSiteParts(TestSite site)
    {
        var parts = site.Services.GetRequiredService<ApplicationPartManager>().ApplicationParts;
        // Each part is added only if absent, so repeated calls do not register the assembly twice;
        // the compiled part supplies views and the plain part supplies controllers.
        if (!parts.Any(p => p is CompiledRazorAssemblyPart c && c.Assembly == typeof(EditRowView).Assembly))
            parts.Add(new CompiledRazorAssemblyPart(typeof(EditRowView).Assembly));
        if (!parts.Any(p => p is AssemblyPart a && a.Assembly == typeof(EditRowView).Assembly))
            parts.Add(new AssemblyPart(typeof(EditRowView).Assembly));
    }

    // J32: compiled views of the site's assembly are found with their path, model type and attributes
    [Fact]
    public void CompiledViewsAreDiscovered()
    {
        AddSiteParts(site);
        var views = site.Services.GetRequiredService<ICmsViewDescriptorService>();
        ((QuaraNo.Common.Caching.ICacheControl)views).ForceUpdate();
        Assert.True(views.ViewExists("~/Views/Rows/Edit.cshtml"));
        Assert.False(views.ViewExists("~/Views/Rows/Missing.cshtml"));
        Assert.Equal(typeof(RowModel), views.GetAllCompiledViews().Single(v => v.Path == "/Views/Rows/Edit.cshtml").ModelType);
        Assert.Equal(DynamicFormNestedDataBinding.Inherit, new ViewsDescriptionCache<DynamicFormViewAttribute>(views).GetByPath("~/Views/Rows/Edit.cshtml").NestedDataBinding);
        // Example: the path "/Views/Rows/Edit.cshtml" gives the identifier "views_rows_edit".
        Assert.Equal(("/Views/Rows/Edit.cshtml", "views_rows_edit"), (RazorCompiledViewsHelper.GetViewPath<EditRowView>(), RazorCompiledViewsHelper.GetViewIdentifier<EditRowView>()));
    }

    // J33: <literal> writes its content unencoded without a tag; <cms-cache> keeps a node's content until its fields change
    [Fact]
    public async Task LiteralAndCacheTagHelpers()
    {
        var literal = Output("literal", "<b>x</b>");
        await new LiteralTagHelper().ProcessAsync(Context, literal);
        // A null TagName means the surrounding literal tag is removed.
        Assert.Null(literal.TagName);
        Assert.Equal("<b>x</b>", literal.Content.GetContent());

        using var scope = site.Scope(out _);
        var node = site.Services.GetRequiredService<SiteStructureHelper>().Container().NodeById(site.Home.Id);
        string Cached(string child, SiteNode n)
        {
            var output = Output("cms-cache", child);
            new CmsCacheTagHelper(site.Services.GetRequiredService<CmsHtmlCacheContainer>()) { Node = n, EntityFields = [NodeFields.DateModified] }.Process(Context, output);
            return output.Content.GetContent();
        }
        // The first call stores "one" for the node.
        Assert.Equal("one", Cached("one", node));
        // DateModified has not changed, so the cached "one" is returned and "two" is ignored.
        Assert.Equal("one", Cached("two", node));
        // Without a node nothing is cached, so the child content passes through.
        Assert.Equal("free", Cached("free", null));
        using (var eh = EntityHelper.Create())
        {
            var entity = eh.FetchEntity<NodeEntity>(NodeFields.Id == site.Home.Id);
            // A changed DateModified changes the watched field, so the next call renders fresh
            // content.
            entity.DateModified = DateTime.Now.AddMinutes(1);
            entity.Save(eh);
        }
        Assert.Equal("three", Cached("three", node));
        site.Services.GetRequiredService<CmsHtmlCacheContainer>().ForceUpdate();
        // After the forced update the content is rendered again rather than served from the cache.
        Assert.Equal("four", Cached("four", node));
    }

    // J34: a card reaches the recipients of its definition, replaces the older one, skips a repeated hash, and can be declined;
    // a definition's [CartDefinition] group gets its cards
    [Fact]
    public void NotificationCards()
    {
        using var scope = site.Scope(out var rc);
        var cards = site.Services.GetRequiredService<CardHelper>();
        rc.Account = site.Services.GetRequiredService<CmsAccountHelper>().SaveAccount(rc, new CmsAccountModel { Name = "Cards", Email = "cards@test.local", IsActive = true });
        using var eh = EntityHelper.Create();
        // No account is the definition's notify target yet, so this card reaches nobody and is not
        // counted below.
        cards.AddCard<Reminder>(eh, "Nobody", "no recipients yet", "~/none");
        var definition = cards.GetCardDefinition<Reminder>(eh);
        definition.FkNotifyAccount = rc.Account.Id;
        definition.Save(eh);

        cards.AddCard<Reminder>(eh, null, "Check", "first", "~/check", 1, "h1");
        // The same title with a new hash replaces the "first" card.
        cards.AddCard<Reminder>(eh, null, "Check", "second", "~/check", 2, "h2");
        // The hash "h2" repeats, so this card is skipped and "second" remains.
        cards.AddCard<Reminder>(eh, null, "Check", "again", "~/check", 2, "h2");
        Assert.Equal(1, cards.GetNotificationCount(eh, rc));
        var card = Assert.Single(cards.GetOverview(rc, null));
        // The stored action path "~/check" is returned as "/check".
        Assert.Equal(("second", "/check"), (card.Message, card.ActionPath));
        // A declined card no longer counts toward the account's notifications.
        Assert.True(cards.Decline(rc, card));
        Assert.Equal(0, cards.GetNotificationCount(eh, rc));
        cards.AddCard<Reminder>(eh, "Plain", "no quantity or hash", "~/plain"); // like the first card, yet added
        Assert.Equal(1, cards.GetNotificationCount(eh, rc));

        var editors = cards.CmsAuthorizationService.FindOrCreate(eh, null, "j34-editors");
        // Adding the account to the group lets it receive the group's EditorsNotice cards.
        new AccountAuthorizationEntity { FkAcccount = rc.Account.Id.Value, FkAuthentication = editors.Id, DateCreated = DateTime.Now }.Save(eh);
        cards.AddCard<EditorsNotice>(eh, "Editors", "for the group", "~/editors");
        // The count is two: the plain Reminder card plus the group card.
        Assert.Equal(2, cards.GetNotificationCount(eh, rc));
    }
}
