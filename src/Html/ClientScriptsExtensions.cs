/*
 * Gives scripts a JavaScript expression for the unknown-error text, registering that message for
 * the client and falling back to placeholder text when it is absent.
 */
using QuaraNo.Common.Extensions;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public static class ClientScriptsExtensions
    {
        public static HtmlString ScriptUnknownError(this IHtmlHelper htmlHelper)
        {
            htmlHelper.RegisterValidationMessage(eClientValidationMessages.UnknownError);
            return new HtmlString("(app.messages.UnknownError || '(Message missing)')");
        }
    }
}
