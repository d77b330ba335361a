/*
 * A site controller, routed as test/[action], whose actions each drive one framework feature
 * through the request context and answer with short text or JSON that the host tests compare. The
 * context arrives by constructor injection and goes to CmsRequestContextControllerBase. Session,
 * cookie, download and mutation actions reach framework services through that context, so their
 * results depend on the request scope the context belongs to. Boolean results are joined with "|"
 * so one string answers several questions at once.
 */
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.CSP;
using QuaraNo.Cms.Download;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Tests.Host;

/// <summary>A site's own texts (SiteTexts.nl.resx, SiteTexts.de.resx) and a model whose display names come from them and from CmsMessages.</summary>
public class SiteTexts { }
public class LocalizedModel
{
    [QuaraNo.Cms.Localization.CmsDisplayName("YourName", ResourceType = typeof(SiteTexts))] public string Name { get; set; }
    [QuaraNo.Cms.Localization.CmsDisplayName("ButtonClose")] public string Button { get; set; }
}

/// <summary>
/// CookieSet and CookieGet store and read this model through RequestContext.SessionCookie, under
/// the key j8.
/// </summary>
[SessionCookieIdentifier(Key = "j8")]
public class CookieModel { public string Value { get; set; } }

/// <summary>A site controller on the framework's base controller; the host tests call its actions.</summary>
[Route("test/[action]")]
public class HostTestController : CmsRequestContextControllerBase
{
    public HostTestController(CmsRequestContext requestContext) : base(requestContext) { }

    /// <summary>
    /// Answers whether the injected context is the same instance as the one resolved from this
    /// request's services, then whether the domain and its DNS entry were resolved for the request.
    /// </summary>
    public IActionResult Context() =>
        Content($"{ReferenceEquals(RequestContext, HttpContext.RequestServices.GetService<CmsRequestContext>())}|{RequestContext.Domain != null}|{RequestContext.DomainDns != null}");

    class StorageMarker { }
    /// <summary>
    /// Reports whether a marker was stored before storing one. Storage starts empty for each
    /// request, so repeated requests each answer "False|False", the second part being false because
    /// this is an online context rather than a local thread.
    /// </summary>
    public IActionResult Storage()
    {
        var had = RequestContext.HasStorage<StorageMarker>();
        RequestContext.Storage(new StorageMarker());
        return Content($"{had}|{RequestContext.IsLocalThread}");
    }

    /// <summary>
    /// The thread culture beside the culture chosen by request localization; the second part stays
    /// empty when that feature is absent.
    /// </summary>
    public IActionResult Culture() =>
        Content($"{System.Globalization.CultureInfo.CurrentCulture.Name}|{HttpContext.Features.Get<IRequestCultureFeature>()?.RequestCulture.Culture.Name}");

    /// <summary>
    /// The cast needs a CmsEntitySession; with any other session type it throws
    /// InvalidCastException.
    /// </summary>
    public IActionResult SessionStart()
    {
        ((CmsEntitySession)RequestContext.Session).SetSession();
        return Content(RequestContext.Session.SessionId.ToString());
    }

    public IActionResult Push(string value) { RequestContext.Session.Push("j7", value); return Content("pushed"); }
    /// <summary>
    /// HasSession is checked first, so a request without a session answers "none" instead of
    /// pulling j7.
    /// </summary>
    public IActionResult Pull() => Content(RequestContext.Session.HasSession() ? RequestContext.Session.Pull("j7") : "none");

    public IActionResult Assets() => View();

    /// <summary>
    /// Builds a path in the media folder, lets CreateCopy make its copy, and turns the path that
    /// comes back into a URL with Url.Content.
    /// </summary>
    public IActionResult Copy(string name) => Content(Url.Content(new FileInfo(Path.Combine(RequestContext.ApplicationInfo().MediaPath, name)).CreateCopy()));

    public IActionResult Mutate(uint id)
    {
        // The entity helper is disposed when the action ends, after the Update mutation for id has
        // been logged through TestMutationHandler.
        using var entityHelper = QuaraNo.Orm.Entities.EntityHelper.Create();
        TestMutationHandler.Instance.AddMutation(RequestContext, entityHelper, id, QuaraNo.Cms.Entities.TypeOfMutation.Update);
        return Content("logged");
    }

    /// <summary>
    /// Answers the stored Value, or an empty string when SessionCookie returns null.
    /// </summary>
    public IActionResult CookieSet(string value) => Content(RequestContext.SessionCookie(new CookieModel { Value = value })?.Value ?? "");
    public IActionResult CookieGet() => Content(RequestContext.SessionCookie<CookieModel>()?.Value ?? "");

    public IActionResult Token() => Content(RequestContext.SessionRequestValidator());
    /// <summary>
    /// Token hands out the value that this attribute then checks on Validated.
    /// </summary>
    [SessionRequestValidator]
    public IActionResult Validated() => Content("ok");

    [AuthorizationRequired]
    public IActionResult Authorized() => Content("ok");

    public IActionResult AcceptCookies(bool accepted = true)
    {
        // Sets the accept-cookies cookie, then answers with the same three flags as
        // CookieSettings, so one call shows the effect.
        RequestContext.GetService<QuaraNo.Cms.Cookies.AcceptCookie.ICmsAcceptCookieService>().SetAcceptCookiesCookie(RequestContext, accepted, true, false);
        return CookieSettings();
    }
    public IActionResult CookieSettings()
    {
        var model = RequestContext.GetService<QuaraNo.Cms.Cookies.AcceptCookie.CmsAcceptCookieModel>();
        return Content($"{model.Set}|{model.HasAcceptCookie}|{model.DisableAnalytics}");
    }

    public IActionResult Csp(bool strict)
    {
        // The change has to come before SetCspHeader, which writes the policy as it stands at that
        // moment.
        if (strict) RequestContext.ContentSecurityPolicy().ScriptSrc.UnsafeEval = false;
        HttpContext.SetCspHeader();
        return Content("csp");
    }

    [AjaxRequest]
    public IActionResult AjaxOnly() => Content("ajax");

    /// <summary>
    /// Throws so the tests can see how the pipeline turns this exception into a response.
    /// </summary>
    public IActionResult Fails() => throw new PageNotFoundException();

    public IActionResult Envelope(bool fail)
    {
        // Data and Succes are set first; with fail an error on Name is added on top, so both
        // outcomes share one envelope.
        var response = CreateResponse();
        (response.Data, response.Succes) = ("j30", true);
        if (fail) response.SetError("Name", "j30 error");
        return Json(response);
    }

    public IActionResult DownloadAdd()
    {
        // The in-memory download is tied to the current session; Add answers with an entry whose
        // Key DownloadGet later passes to Peek.
        var download = new MemoryStreamDownload(RequestContext.Session, "j45.txt", new MemoryStream("download"u8.ToArray()));
        return Content(RequestContext.GetService<IDownloadRequestHelper>().Add(download).Key);
    }
    public IActionResult DownloadGet(string key) => DownloadHandler(RequestContext.GetService<IDownloadRequestHelper>().Peek(RequestContext, key));
}
