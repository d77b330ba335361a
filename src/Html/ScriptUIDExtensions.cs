/*
 * Writes a "#{__UID__}" id selector as raw HTML, optionally prefixed with an element type; for
 * example, ScriptUID("div") gives div#{__UID__}.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

public static class ScriptUIDExtensions
{
    /// <summary>
    /// Both overloads read this public static at call time, so changing it changes every later
    /// output.
    /// </summary>
    public static string UID = "{__UID__}";

    public static IHtmlContent ScriptUID(this IHtmlHelper htmlHelper)
    {
        return htmlHelper.Raw("#" + UID);
    }
    public static IHtmlContent ScriptUID(this IHtmlHelper htmlHelper, string elementType)
    {
        return htmlHelper.Raw(elementType + "#" + UID);
    }
}
