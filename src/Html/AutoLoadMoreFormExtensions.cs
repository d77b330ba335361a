/*
 * Registers the auto-load-more client script on the HTML helper and returns an AutoLoadMoreForm<M>
 * tied to that helper, with jQuerySelector set either from a CSS selector string or from a Razor
 * template.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;

namespace QuaraNo.Cms.Html
{
    public static class AutoLoadMoreFormExtensions
    {
        public static AutoLoadMoreForm<M> AutoLoadMoreForm<M>(this IHtmlHelper html, string selector)
            where M: new()
        {
            html.RequiresScript(eClientScript.AutoLoadMoreForm);
            
            // A null selector falls back to ul.overview, giving the expression $("ul.overview").
            return new AutoLoadMoreForm<M>(html)
            {
                jQuerySelector = new JavascriptExpressionModel { Expression = $"$(\"{selector ?? "ul.overview"}\")" }
            };
        }

        public static AutoLoadMoreForm<M> AutoLoadMoreForm<M>(this IHtmlHelper html, Func<object, Microsoft.AspNetCore.Mvc.Razor.HelperResult> script)
            where M : new()
        {
            html.RequiresScript(eClientScript.AutoLoadMoreForm);

            // The template's output becomes the expression through
            // JavascriptExpressionModel.Create and is not wrapped in $(...).
            return new AutoLoadMoreForm<M>(html)
            {
                jQuerySelector = JavascriptExpressionModel.Create(script)
            };
        }
    }
}
