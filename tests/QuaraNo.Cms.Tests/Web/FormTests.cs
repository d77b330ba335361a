/*
 * Checks the markup that the CMS element service and CmsHidden build for the properties of a small
 * model, and the client validation messages registered while they render. Online opens an https
 * request scope on the test domain and Html builds an HtmlHelper for FormModel on it. The messages
 * are read back from that same helper after the elements have been rendered.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Html;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

[Collection("Site")]
public class FormTests(TestSite site)
{
    public class FormModel
    {
        /// <summary>
        /// Required and MaxLength(20) come out as class="required" and maxlength="20"; Description
        /// becomes the title.
        /// </summary>
        [Required, MaxLength(20), Description("Your name")] public string Name { get; set; }
        [EmailAddress] public string Email { get; set; }
        public int? Age { get; set; }
        /// <summary>
        /// Non-nullable Count gets aria-required, while nullable Age gets no required hint.
        /// </summary>
        public int Count { get; set; }
    }

    // J18: form elements bound to model properties carry id, name and validation hints, and register the client messages
    [Fact]
    public void ElementsCarryValidationHintsAndRegisterClientMessages()
    {
        using var scope = site.Online("/form", out _);
        var html = site.Html(scope, new FormModel());
        var service = html.GetCmsElementService();
        Assert.Equal("<input maxlength=\"20\" title=\"Your name\" type=\"text\" id=\"Name\" name=\"Name\" data-prop=\"Name\" class=\"required\" />",
            service.CreateElement(html, HtmlElement.Textbox, m => m.Name).ToString());
        // The dictionary replaces the id with "mail", but the name still follows the property.
        var email = service.CreateElement(html, HtmlElement.Textbox, m => m.Email, new Dictionary<string, object> { ["id"] = "mail", ["value"] = "a@b.c", ["data-displayname"] = "Mail" }).ToString();
        Assert.Contains("data-validation=\"email\"", email);
        Assert.Contains("id=\"mail\" name=\"Email\"", email);
        Assert.Contains("value=\"a@b.c\"", email);
        Assert.Contains("data-displayname=\"Mail\"", email);
        Assert.DoesNotContain("required", service.CreateElement(html, HtmlElement.Textbox, m => m.Age).ToString());
        Assert.Contains("aria-required=\"true\"", service.CreateElement(html, HtmlElement.Textbox, m => m.Count).ToString());
        Assert.EndsWith("></textarea>", service.CreateElement(html, HtmlElement.Textarea, m => m.Name).ToString());
        Assert.Contains("type=\"hidden\" id=\"Age\"", html.CmsHidden(m => m.Age).ToString());

        Assert.True(html.HasClientMessages());
        var messages = html.RenderValidationMessageContainer().ToString();
        // The required message keeps {0} as a placeholder for the field name.
        Assert.All(new[] { "\"required\":\"{0} is required.\"", "\"email\":\"Please enter a valid e-mail address.\"", "\"integer\":\"Please enter a whole number.\"" }, k => Assert.Contains(k, messages));
    }
}
