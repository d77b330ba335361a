/*
 * Runs data-annotation validation over one sign-up model that carries each custom attribute under
 * test. A validation context backed by a live request scope lets the attributes resolve site
 * services, such as the path uniqueness check. Each case compares the ordered list of failures
 * with the rules it expects to be broken.
 */
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

[Collection("Site")]
public class ValidationTests(TestSite site)
{
    /// <summary>
    /// This class-level rule compares Password with Confirm after the property checks. Both
    /// defaults match.
    /// </summary>
    [PropertiesMustMatch(nameof(Password), nameof(Confirm))]
    public class SignUp
    {
        [CmsRequired] public string Name { get; set; } = "n";
        public bool Company { get; set; }
        [RequiredIf(nameof(Company), true)] public string Vat { get; set; }
        [IBAN] public string Iban { get; set; }
        [PasswordRequirements] public string Password { get; set; } = "Secr3t!pass";
        public string Confirm { get; set; } = "Secr3t!pass";
        [PhoneNumber] public string Phone { get; set; }
        [RequiresItems(1, 2)] public List<int> Tags { get; set; } = [1];
        [NodeField(NodeFieldIndex.Id)] public uint? Id { get; set; }
        [UniqueDomainPath] public string Url { get; set; } = "new-page";
    }

    /// <summary>
    /// Passing true as the last argument makes TryValidateObject run every property attribute, not
    /// only the required ones. Each result becomes its first member name, or its error message when
    /// it has no member name. So the expected lists mix names and messages.
    /// </summary>
    static List<string> Fails(IServiceScope scope, SignUp model)
    {
        var results = new List<ValidationResult>();
        Validator.TryValidateObject(model, new ValidationContext(model, scope.ServiceProvider, null), results, true);
        return results.Select(r => r.MemberNames.FirstOrDefault() ?? r.ErrorMessage).ToList();
    }

    // J28: the model validation attributes pass a valid model and name each rule a bad value breaks
    [Fact]
    public void ValidationAttributesNameTheBrokenRules()
    {
        using var scope = site.Online("/signup", out _);
        Assert.Empty(Fails(scope, new SignUp()));
        // The IBAN here and the failing one below differ only in the last digit. Two tags is still
        // within the RequiresItems upper bound.
        Assert.Empty(Fails(scope, new SignUp { Iban = "NL91 ABNA 0417 1643 00", Phone = "+31 30 123 4567", Tags = [1, 2] }));
        // Failures appear in property declaration order. Vat fails only because Company is true.
        // The URL "about" is already used by the About page.
        Assert.Equal(["Name", "Vat", "Iban is not a valid IBAN.", "Password doesn't meet requirements", "Phone", "Tags: choose at most 2 items.", "This URL is already in use on this domain."], Fails(scope, new SignUp
            { Name = "", Company = true, Iban = "NL91 ABNA 0417 1643 01", Password = "weakweakweak", Confirm = "weakweakweak", Phone = "abc", Tags = [1, 2, 3], Url = "about" }));
        Assert.Equal(["The path may only hold letters, digits, '-', '_' and '+'."], Fails(scope, new SignUp { Url = "no/slash" }));
        // The same "about" path passes once Id names the About node, so the uniqueness check
        // ignores the node's own path.
        Assert.Empty(Fails(scope, new SignUp { Url = "about", Id = site.About.Id }));
        Assert.Equal(["'Password' and 'Confirm' do not match."], Fails(scope, new SignUp { Confirm = "other" }));
    }
}
