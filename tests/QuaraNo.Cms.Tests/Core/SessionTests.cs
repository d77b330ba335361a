/*
 * Drives visitor sessions through simulated online requests on the test site, carrying the session
 * cookie from one request to the next by hand. One test keeps a gclid from the query in the
 * session; the other expires a signed-in session and restores it through an encrypted restore key
 * exactly once.
 */
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Gclid;
using QuaraNo.Cms.Session;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class SessionTests(TestSite site)
{
    /// <summary>
    /// Keeps only the name=value part of each Set-Cookie header and joins the parts the way a
    /// Cookie request header expects.
    /// </summary>
    static string Cookie(CmsRequestContext rc)
        => string.Join("; ", ((CmsOnlineRequestContext)rc).Context.Response.Headers.SetCookie.Select(c => c.Split(';')[0]));

    // J15: a gclid in the query is kept in the visitor's session and read back on a later request
    [Fact]
    public void GclidIsKeptInTheSession()
    {
        string cookie;
        using (site.Online("/landing?GCLID=abc123", out var rc))
        {
            rc.Session.SetSession();
            Assert.Equal("abc123", rc.GetGclidFromSession());
            cookie = Cookie(rc);
        }
        using (site.Online("/next", out var rc))
            Assert.Throws<MissingSessionException>(() => rc.GetGclidFromSession());
        using (site.Online("/next", out var rc, cookie))
            Assert.Equal("abc123", rc.GetGclidFromSession());
    }

    // J11: an expired signed-in session leaves a restore activity; its key and the re-validated account restore it once
    [Fact]
    public void ExpiredSignedInSessionIsRestoredOnce()
    {
        iAccountModel account;
        string cookie;
        using (site.Online("/", out var rc))
        {
            account = site.Services.GetRequiredService<CmsAccountHelper>().SaveAccount(rc, new CmsAccountModel { Name = "Restore", Email = "restore@test.local", IsActive = true });
            rc.Session.AttachAccount(account);
            cookie = Cookie(rc);
        }
        using (var eh = EntityHelper.Create())
        {
            var row = eh.FetchEntity<SessionEntity>(SessionFields.FkAccount == account.Id);
            // Moving DateModified a day back makes the row old enough for ExpireSessions below to
            // expire it.
            row.DateModified = DateTime.Now.AddDays(-1);
            row.Save(eh);
        }
        using (site.Scope(out var background))
            site.Services.GetRequiredService<ISessionProvider>().ExpireSessions(background);

        using (site.Online("/", out var rc, cookie))
        {
            Assert.Equal(eSessionState.Expired, rc.Session.Status);
            // The expiry left a SessionExpiredRestoreActivity in the returning visitor's request
            // storage; its Id and Random make up the restore key.
            var activity = rc.Storage<SessionExpiredRestoreActivity>();
            var model = new SignInExpiredModel
            {
                sre = rc.EncryptedKey().EncryptObject(new SessionExpiredRestoreKeyModel { I = activity.Id, R = activity.Random }),
                Validation = new SignInValidation { Account = account }
            };
            rc.Session.SetSession();
            // The first restore succeeds and attaches the account to the current session.
            Assert.True(model.Restore(rc).ValidateExpireWithPreviousAndRestoreToSession(rc, model));
            Assert.Equal(account.Id, rc.Session.Account.Id);
            // The same key fails a second time, so a key restores only once.
            Assert.False(model.Restore(rc).ValidateExpireWithPreviousAndRestoreToSession(rc, model));
            // A Random off by one makes Restore return null.
            Assert.Null(new SignInExpiredModel { sre = rc.EncryptedKey().EncryptObject(new SessionExpiredRestoreKeyModel { I = activity.Id, R = activity.Random + 1 }) }.Restore(rc));
        }
    }
}
