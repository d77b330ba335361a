/*
 * Lets views declare the client scripts and ES modules a page needs, then later render them as
 * script tags. Declaring adds paths to containers taken from CmsRequestContext: ScriptContainer
 * for classic scripts and ClientModuleContainer for modules. Named scripts from eClientScript are
 * registered through CmsKnownScripts, first through the AddScriptHelper table and otherwise
 * through the switch in ScriptUrl. Rendering reads a container's list at the moment it is called
 * and writes one tag per path, adding a version query from the runtime hash when caching hashes
 * are enabled. Because of this, anything registered after the render call does not appear in its
 * output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Common;
using QuaraNo.Common.Validation;

namespace QuaraNo.Cms.Html;

public static class ScriptHtmlHelperExtensions
{
    /// <summary>
    /// Matches app-relative paths that start with "~" and already contain a "?", such as
    /// "~/js/a.js?x=1". For these paths the version is appended with "&amp;v=" instead of "?v=".
    /// </summary>
    public static Regex rxUrlWithParameters = new Regex(@"^~.*\?.*", RegexOptions.Compiled);


    /// <summary>
    /// ScriptUrl looks in this table before its switch, so an entry here takes precedence over a
    /// switch case for the same value. Moment is mapped to AddDayjs, the same action as Dayjs. A
    /// value that is neither here nor in the switch registers nothing.
    /// </summary>
    public static Dictionary<eClientScript, Action<CmsKnownScripts, IHtmlHelper>> AddScriptHelper = new()
    {
        { eClientScript.Dayjs, (scripts, helper) => scripts.AddDayjs(helper) },
        { eClientScript.QRCode, (scripts, helper) => scripts.AddQRCode(helper) },
        { eClientScript.LitePicker, (scripts, helper) => scripts.LitePicker(helper) },
        { eClientScript.Popper, (scripts, helper) => scripts.Popper(helper) },
        { eClientScript.Clipboard, (scripts, helper) => scripts.Clipboard(helper) },
        { eClientScript.InstantDrowDownList, (scripts, helper) => scripts.InstantDrowDownList(helper) },
        { eClientScript.Colorpicker, (scripts, helper) => scripts.Colorpicker(helper) },
        { eClientScript.ImgArea, (scripts, helper) => scripts.AddImageArea(helper) },
        { eClientScript.Marked, (scripts, helper) => scripts.AddMarked(helper) },
        { eClientScript.PhotoSwipe, (scripts, helper) => scripts.AddPhotoSwipe(helper) },
        { eClientScript.Validation, (scripts, helper) => scripts.AddjQueryValidation(helper) },
        { eClientScript.UploadElement, (scripts, helper) => scripts.AddUploadElement(helper) },
        { eClientScript.CheckboxDropdownlist, (scripts, helper) => scripts.AddCheckboxDropdownlist(helper) },
        { eClientScript.Moment, (scripts, helper) => scripts.AddDayjs(helper) }
    };

    /// <summary>
    /// Finds CmsRequestContext through the helper's services; the overload below uses a context
    /// passed in by the caller.
    /// </summary>
    public static ScriptRequiredAssetContainer ScriptContainer(this IHtmlHelper htmlHelper)
    {
        return htmlHelper.GetService<CmsRequestContext>().ScriptContainer();
    }

    public static ScriptRequiredAssetContainer ScriptContainer(this IHtmlHelper htmlHelper, CmsRequestContext requestContext)
    {
        return requestContext.ScriptContainer();
    }

    public static ClientModuleRequiredAssetContainer ClientModuleContainer(this IHtmlHelper htmlHelper)
    {
        return htmlHelper.GetService<CmsRequestContext>().ClientModuleContainer();
    }

    public static ClientModuleRequiredAssetContainer ClientModuleContainer(this IHtmlHelper htmlHelper, CmsRequestContext requestContext)
    {
        return requestContext.ClientModuleContainer();
    }


    /// <summary>
    /// Returns null so the call can sit in a Razor expression without writing anything into the
    /// page.
    /// </summary>
    public static string RegisterModule(this IHtmlHelper htmlHelper, string script)
    {
        htmlHelper.ClientModuleContainer().Add(script);
        return null;
    }

    public static string RegisterModule(this IHtmlHelper htmlHelper, CmsRequestContext requestContext, string script)
    {
        requestContext.ClientModuleContainer().Add(script);
        return null;
    }
        
    public static string RegisterScript(this IHtmlHelper htmlHelper, string script)
    {
        htmlHelper.ScriptContainer().Add(script);
        return null;
    }

    public static string RegisterScript(this IHtmlHelper htmlHelper, CmsRequestContext requestContext, string script)
    {
        requestContext.ScriptContainer().Add(script);
        return null;
    }

    /// <summary>
    /// The actual registration happens inside ScriptUrl through CmsKnownScripts. The empty string
    /// return lets a view call this inline and output nothing.
    /// </summary>
    public static string RequiresScript(this IHtmlHelper htmlHelper, eClientScript clientScript)
    {
        htmlHelper.RegisterScript(htmlHelper.ScriptUrl(clientScript));
        return string.Empty;
    }
        
    /// <summary>
    /// Items are registered in list order; a null list throws NullReferenceException in the
    /// foreach.
    /// </summary>
    public static string RequiresScript(this IHtmlHelper htmlHelper, List<eClientScript> list)
    {
        foreach (var item in list) htmlHelper.RequiresScript(item);
        return string.Empty;
    }


    /// <summary>
    /// Registration goes through RegisterScript on htmlHelper, which finds its own request context
    /// from the helper's services.
    /// </summary>
    public static string RequiresScript(this IHtmlHelper htmlHelper, CmsRequestContext requestContext, eClientScript clientScript)
    {
        var container = requestContext.ScriptContainer();
        htmlHelper.RegisterScript(htmlHelper.ScriptUrl(clientScript));
        return string.Empty;
    }

    /// <summary>
    /// The given IUrlHelper resolves "~" paths; the overload below uses the request context's own
    /// UrlHelper.
    /// </summary>
    public static HtmlString RenderScripts(this IHtmlHelper htmlHelper, IUrlHelper urlhelper)
    {
        var requestContext = htmlHelper.GetService<CmsRequestContext>();
        return htmlHelper.RenderScripts(urlhelper, requestContext, requestContext.ScriptContainer());
    }

    public static HtmlString RenderScripts(this IHtmlHelper htmlHelper)
    {
        var requestContext = htmlHelper.GetService<CmsRequestContext>();
        var urlHelper = requestContext.UrlHelper();
        return htmlHelper.RenderScripts(urlHelper, requestContext, requestContext.ScriptContainer());
    }


    private static HtmlString RenderScripts(this IHtmlHelper htmlHelper, IUrlHelper urlhelper,
        CmsRequestContext requestContext, IRequiredAssetContainer scriptContainer)
    {
        return htmlHelper.RenderScripts(urlhelper, requestContext, scriptContainer, false);
    }


    /// <summary>
    /// Renders the module container with the same logic as scripts, but each tag gets
    /// type="module".
    /// </summary>
    public static HtmlString RenderModules(this IHtmlHelper htmlHelper)
    {
        var requestContext = htmlHelper.RequestContext();
        var urlHelper = requestContext.UrlHelper();
        var container = requestContext.ClientModuleContainer();
        return htmlHelper.RenderScripts(urlHelper, requestContext, container, true);
    }

    private static HtmlString RenderModules(this IHtmlHelper htmlHelper, IUrlHelper urlhelper,
        CmsRequestContext requestContext,
        IRequiredAssetContainer scriptContainer)
    {
        return htmlHelper.RenderScripts(urlhelper, requestContext, scriptContainer, true);
    }


    /// <summary>
    /// Shared renderer for both containers; asModule only changes the tag's type attribute.
    /// </summary>
    private static HtmlString RenderScripts(this IHtmlHelper htmlHelper, IUrlHelper urlhelper,
        CmsRequestContext requestContext, IRequiredAssetContainer scriptContainer, bool asModule)
    {
        // A null or empty container returns null, so nothing at all is written, not even an empty
        // string.
        if (scriptContainer?.IsEmpty ?? true) return null;

        // RuntimeHash is the version appended to local URLs, so it changes the URL whenever it
        // changes.
        bool useCachingHash = requestContext.Settings().UseCachingHash;
        var appInfo = requestContext.ApplicationInfo();
        string version = appInfo.RuntimeHash;

        var sb = new StringBuilder();
        foreach (string path in scriptContainer.List())
        {
            // Decision order for each path: a "//" path is kept as is. With hashing on, a "~" path
            // containing "?" gets "&v=". A path matching UriProtocol is kept unchanged. With
            // hashing off, the path goes through Content, and a null result becomes "". Otherwise
            // the path goes through Content and gets "?v=". For example, with hash "abc",
            // "~/js/app.js" becomes "/js/app.js?v=abc", and "~/js/app.js?l=en" becomes
            // "/js/app.js?l=en&v=abc".
            string fileUrl =
                (path.StartsWith("//") ? path :
                    (!((useCachingHash) && (rxUrlWithParameters.IsMatch(path))))
                        ? (!UriProtocol.IsMatch(path) ? (!useCachingHash ? (urlhelper.Content(path) ?? "") : urlhelper.Content(path) + "?v=" + version) : path)
                        : urlhelper.Content(path) + "&v=" + version);

            if (!asModule)
            {
                sb.Append($"<script type=\"text/javascript\" src=\"{fileUrl}\"></script>\n");
            }
            else
            {
                // add type="module" for ES6 modules
                sb.Append($"<script type=\"module\" src=\"{fileUrl}\"></script>\n");
            }
        }

        // HtmlString makes Razor write the collected tags without encoding them.
        return new HtmlString(sb.ToString());
    }


    public static CmsKnownScripts KnownScripts(this IHtmlHelper htmlHelper)
    {
        return htmlHelper.RequestContext().KnownScripts();
    }

    public static CmsKnownScripts KnownScripts(this CmsRequestContext requestContext)
    {
        return requestContext.Storage(() => requestContext.GetService<CmsKnownScripts>());
    }


    /// <summary>
    /// Every return in this method is null. Its effect is the registration that the CmsKnownScripts
    /// method performs against htmlHelper.
    /// </summary>
    public static string ScriptUrl(this IHtmlHelper htmlHelper, eClientScript clientScript)
    {
        var scripts = htmlHelper.KnownScripts();

        // A null result from GetValue means the table has no entry, so the value falls through to
        // the switch.
        var val = ScriptHtmlHelperExtensions.AddScriptHelper.GetValue(clientScript);
        if (val != null)
        {
            val.Invoke(scripts, htmlHelper);
            return null;
        }

        // Lightbox and Fancybox both register FancyBox. A value without a case here and without a
        // table entry is silently ignored.
        switch (clientScript)
        {
            case eClientScript.UploadBar:
                scripts.AddUploadBar(htmlHelper);
                break;
            case eClientScript.ItemList:
                scripts.AddItemList(htmlHelper);
                break;
            case eClientScript.FileUpload:
                scripts.AddjQueryFileUpload(htmlHelper);
                break;
            case eClientScript.AppOpenStreetMaps:
                scripts.AddOpenStreetMaps(htmlHelper);
                break;
            case eClientScript.AppGoogleMaps:
                scripts.AddAppGoogleMaps(htmlHelper);
                break;
            case eClientScript.GoogleMaps:
                scripts.AddGoogleMaps(htmlHelper);
                break;
            case eClientScript.SweetAlert:
                scripts.AddSweetAlert(htmlHelper);
                break;
            case eClientScript.DateTimePicker:
                scripts.AddDateTimePicker(htmlHelper);
                break;
            case eClientScript.Lightbox:
            case eClientScript.Fancybox:
                scripts.AddFancyBox(htmlHelper);
                break;
            case eClientScript.FancyboxThumbs:
                scripts.AddFancyboxThumbs(htmlHelper);
                break;
            case eClientScript.FancyboxMousewheel:
                scripts.AddFancyboxMousewheel(htmlHelper);
                break;
            case eClientScript.FancyboxSwipe:
                scripts.AddFancyboxSwipe(htmlHelper);
                break;
            case eClientScript.AutoComplete:
                scripts.AddAutocompleteScript(htmlHelper);
                break;
            case eClientScript.Form:
                scripts.AddFormScript(htmlHelper);
                break;
            case eClientScript.AutoloadMore:
                scripts.AddAutoLoadMore(htmlHelper);
                break;
            case eClientScript.AutoLoadMoreForm:
                scripts.AddAutoLoadMoreForm(htmlHelper);
                break;
            case eClientScript.App:
                scripts.AddApplication(htmlHelper);
                break;
            case eClientScript.JQuerySortable:
                scripts.AddJQuerySortable(htmlHelper);
                break;
            case eClientScript.SortableJS:
                scripts.AddJQuerySortableJS(htmlHelper);
                break;
            case eClientScript.Tree:
                scripts.AddTree(htmlHelper);
                break;
            case eClientScript.Overlay:
                scripts.AddOverlayScript(htmlHelper);
                break;
            case eClientScript.jQuery:
                scripts.AddjQuery(htmlHelper);
                break;
            case eClientScript.Json:
                scripts.AddJsonScript(htmlHelper);
                break;
            case eClientScript.Placeholder:
                scripts.AddPlaceholderScript(htmlHelper);
                break;
            case eClientScript.MouseWheel:
                scripts.AddMouseWheelScript(htmlHelper);
                break;
            case eClientScript.Unicode:
                scripts.AddUnicodeScript(htmlHelper);
                break;
            case eClientScript.Template:
                scripts.AddTemplateScript(htmlHelper);
                break;
            case eClientScript.AutoCompleteWithPlaceholder:
                scripts.AddAutoCompleteWithPlaceholderScript(htmlHelper);
                break;
            case eClientScript.ResponsiveSlides:
                scripts.ResponsiveSlides(htmlHelper);
                break;
            case eClientScript.Requires:
                scripts.RequiresScript(htmlHelper);
                break;
            case eClientScript.FormTabs:
                scripts.AddFormTabs(htmlHelper);
                break;
            case eClientScript.ScrollHandles:
                scripts.AddScrollHandles(htmlHelper);
                break;
            case eClientScript.Signals:
                scripts.AddSignals(htmlHelper);
                break;
        }

        return null;
    }
}
