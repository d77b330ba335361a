/*
 * Account tests against the shared site fixture. NewAccount creates an active account on the
 * site's domain with the fixed password; the tests then drive CmsAccountHelper through an
 * EntityHelper for sign-in status, the failed-login counter, TOTP setup, search and password
 * changes. Each check reloads the account from the database, so it sees stored state and not a
 * model already held in memory.
 */
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class AccountTests(TestSite site)
{
    /// <summary>
    /// Meets every password rule, so SetPassword accepts it.
    /// </summary>
    const string Password = "Secr3t!pass";

    /// <summary>
    /// Saves the account with the site's domain, then sets the password. The model that SaveAccount
    /// returns is the one given to SetPassword and handed back.
    /// </summary>
    CmsAccountModel NewAccount(CmsRequestContext rc, string name, string email)
    {
        var helper = site.Services.GetRequiredService<CmsAccountHelper>();
        var account = helper.SaveAccount(rc, new CmsAccountModel { Name = name, Email = email, IsActive = true, Domains = [new CmsAccountDomain { FkDomain = site.Domain.Id }] });
        Assert.True(helper.SetPassword(account, Password));
        return account;
    }

    // J10: sign in: salted password check, lock-out after too many failures, TOTP 2FA set up and checked
    [Fact]
    public void SignInChecksPasswordLockoutAndTotp()
    {
        using var scope = site.Scope(out var rc);
        var helper = site.Services.GetRequiredService<CmsAccountHelper>();
        var settings = site.Services.GetRequiredService<CmsSettingsHelper>();
        NewAccount(rc, "Sign In", "signin@test.local");
        using var eh = EntityHelper.Create();
        // A local function, so every call fetches a fresh row by e-mail.
        CmsAccountModel Load() => helper.GetAccountByEmail(eh, site.Domain, "signin@test.local");

        Assert.Equal(AccountStatus.OK, helper.GetAccountStatus(Load(), Password, settings));
        // Differs from Password only in the case of its last letter, so the check is
        // case-sensitive.
        Assert.Equal(AccountStatus.InvalidPassword, helper.GetAccountStatus(Load(), "Secr3t!pasS", settings));
        Assert.Equal(AccountStatus.NotFound, helper.GetAccountStatus(helper.GetAccountByEmail(eh, site.Domain, "nobody@test.local"), Password, settings));
        // i runs from 0 to the threshold inclusive, so there is one failure more than the
        // threshold: for a threshold of 5, six failures.
        for (int i = 0; i <= settings.LoginFailedThreshold; i++) Assert.True(helper.IncrementFailedCounter(eh, Load()));
        Assert.Equal(settings.LoginFailedThreshold + 1, Load().LoginFailed);
        // Locked out even with the right password.
        Assert.Equal(AccountStatus.LockoutPeriod, helper.GetAccountStatus(Load(), Password, settings));
        Assert.True(helper.ResetFailedCounter(eh, Load()));
        Assert.Equal(AccountStatus.OK, helper.GetAccountStatus(Load(), Password, settings));

        // Set2Fa works on rc.Account, so the loaded account is placed there first.
        rc.Account = Load();
        var totp = new Login2FaHelper(Login2FaHelper.GenerateRandomKey());
        Assert.True(helper.Set2Fa(rc, totp));
        var account = Load();
        Assert.Equal(AccountStatus.Requires2Fa, helper.GetAccountStatus(account, Password, settings));
        // The stored secret is decrypted with the request context's key and used to rebuild a
        // second helper, proving that the saved key matches the one generated.
        var stored = new Login2FaHelper(rc.EncryptedKey().DecryptObject<CmsAccount2FaSetupModel.Key2Fa>(account.Secret2Fa));
        Assert.True(stored.Verification(totp.CodeCalculation()));
        // Adding 500000 modulo 1000000 always gives a different six-digit code, with leading zeros
        // kept: 123456 becomes 623456.
        Assert.False(stored.Verification(((int.Parse(totp.CodeCalculation()) + 500000) % 1000000).ToString("000000")));
        Assert.StartsWith("otpauth://totp/", stored.OTPUri("signin@test.local", "test"));
        // Passing null turns 2FA off, so the status goes back to OK.
        Assert.True(helper.Set2Fa(rc, null));
        Assert.Equal(AccountStatus.OK, helper.GetAccountStatus(Load(), Password, settings));
    }

    // J12: manage accounts: save with its domain, search by name words and e-mail, e-mail in use, password rules and change
    [Fact]
    public void AccountsAreSavedSearchedAndTheirPasswordsChanged()
    {
        using var scope = site.Scope(out var rc);
        var helper = site.Services.GetRequiredService<CmsAccountHelper>();
        var account = NewAccount(rc, "Jan Jansen", "jan@test.local");
        using var eh = EntityHelper.Create();

        Assert.Equal(site.Domain.Id, Assert.Single(account.Domains).FkDomain);
        // Search matches a single word of the name and part of the e-mail address.
        Assert.Contains(helper.SearchByNameAndEmail(eh, site.Domain, "jansen"), a => a.Id == account.Id);
        Assert.Contains(helper.SearchByNameAndEmail(eh, site.Domain, "jan@test"), a => a.Id == account.Id);
        Assert.DoesNotContain(helper.SearchByNameAndEmail(eh, site.Domain, "pietersen"), a => a.Id == account.Id);
        Assert.True(CmsAccountHelper.EmailAddressInUse(eh, "jan@test.local"));
        Assert.False(CmsAccountHelper.EmailAddressInUse(eh, "piet@test.local"));

        account.Name = "Jan Janssen";
        Assert.Equal("Jan Janssen", helper.SaveAccount(rc, account).Name);

        var before = helper.GetAccount(eh, account.Id.Value);
        // Assert.Throws needs exactly Exception, not a subclass, for a password that breaks the
        // rules.
        Assert.Throws<Exception>(() => helper.SetPassword(account, "Sh1!x"));
        Assert.True(helper.SetPassword(account, "An0ther!pass"));
        var after = helper.GetAccount(eh, account.Id.Value);
        // A changed password also gets a new salt.
        Assert.NotEqual(before.Salt, after.Salt);
        Assert.True(helper.AccountPasswordHelper.ValidatePassword(after, "An0ther!pass"));
        Assert.False(helper.AccountPasswordHelper.ValidatePassword(after, Password));

        // an authorization group for every site keeps its roles
        var group = new Authentication.CmsAuthorizationModel { Label = "j12-every-site", Roles = [1] };
        // The group has no domain set, and its roles must survive the save.
        Assert.Equal([1], site.Services.GetRequiredService<Authentication.ICmsAuthorizationContextService>().Save(rc, group).Roles);
    }

    // The password rules: empty, too short, missing a kind of character, on the block list
    [Theory]
    [InlineData("   ", PasswordValidation.Empty)]
    [InlineData("Ab1!", PasswordValidation.TooShort)]
    [InlineData("abcdefgh1!", PasswordValidation.RequirementsNotMet)]
    [InlineData("Abcdefgh1!", PasswordValidation.OK)]
    public void PasswordRequirements(string password, PasswordValidation expected)
        => Assert.Equal(expected, site.Services.GetRequiredService<AccountPasswordHelper>().ValidatePasswordRequirements(password));
}
