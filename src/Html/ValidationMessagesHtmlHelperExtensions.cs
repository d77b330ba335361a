/*
 * Collects localized client-side validation messages for the current request and writes them out
 * as JSON for the page. A message kind is mapped to a localization key through the dictionary
 * below, translated with CmsMessages, and stored in a ClientValidationMessages object kept in
 * request storage. GetClientMessages is the shared access point, so every registration and the
 * final rendering work on the object held in that storage. Messages registered after
 * RenderValidationMessageContainer has run are not in its output.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Localization;

namespace QuaraNo.Cms.Html
{
    public static class ValidationMessagesHtmlHelperExtensions
    {
        /// <summary>
        /// Maps each message kind to a factory returning its localization key. A kind missing here,
        /// or a null factory, falls through to "validation_no_message" in
        /// RegisterValidationMessage.
        /// </summary>
        private static Dictionary<eClientValidationMessages, Func<string>> knownMessages = new Dictionary<eClientValidationMessages, Func<string>>
        {
            { eClientValidationMessages.Required, () => "validation_required" },
            { eClientValidationMessages.Phone, () => "validation_phone_invalid" },
            { eClientValidationMessages.Email, () => "validation_email_invalid" },
            { eClientValidationMessages.PasswordRequirementsNotMet, () => "ErrorPasswordValidationRequirementsNotMet" },
            { eClientValidationMessages.Url, () => "validation_url_invalid" },
            { eClientValidationMessages.Date, () => "validation_date_invalid" },
            { eClientValidationMessages.Time, () => "validation_time_invalid" },
            { eClientValidationMessages.PostcodeNL, () => "validation-postcodenl-invalid" },
            { eClientValidationMessages.RegexMatch, () => "validation-regex-match-invalid" },
            { eClientValidationMessages.UnknownError, () => "UnknownError" },
            { eClientValidationMessages.Decimal, () => "validation_decimal_invalid" },
            { eClientValidationMessages.DecimalBeforeNegative, () => "validation_decimal__char_before_negative_invalid" },
            { eClientValidationMessages.DecimalDecimalPlacement, () => "validation_decimal_placement_invalid" },
            { eClientValidationMessages.DecimalGrouping, () => "validation_decimal_grouping_invalid" },
            { eClientValidationMessages.DecimalUnexpected, () => "validation_decimal_unexpected_invalid" },
            { eClientValidationMessages.Integer, () => "validation_integer_invalid" },
            { eClientValidationMessages.Currency, () => "validation_currency_invalid" },
        };
        /// <summary>
        /// Resolves the kind to a key, localizes it and registers the text. For example, Email
        /// gives "validation_email_invalid", whose translation is stored; if CmsMessages returns
        /// null, "Unknown error" is stored instead. The return value is always null.
        /// </summary>
        public static string RegisterValidationMessage(this IHtmlHelper htmlHelper, eClientValidationMessages clientMsg)
        {
            var cmsRequestContext = htmlHelper.RequestContext();
            string key = null;
            if (knownMessages.TryGetValue(clientMsg, out var msg))
            {
                key = msg?.Invoke();
            }
            if (key == null)
            {
                key = "validation_no_message";
            }
            var localizedKey = cmsRequestContext.CmsMessages(key);
            var path = localizedKey ?? "Unknown error";

            // Calls the overload below, which stores the text in the request's message collection.
            htmlHelper.RegisterValidationMessage(clientMsg, path);

            return null;
        }
        public static string RegisterValidationMessage(this IHtmlHelper htmlHelper, eClientValidationMessages clientMsg, string msg)
        {
            htmlHelper.GetClientMessages().RegisterMessage(clientMsg, msg);

            return null;
        }
        /// <summary>
        /// Reads the collection from request storage and passes a factory for the case where none
        /// is stored yet.
        /// </summary>
        public static ClientValidationMessages GetClientMessages(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.RequestContext().Storage<ClientValidationMessages>(() => new ClientValidationMessages());
        }
        public static bool HasClientMessages(this IHtmlHelper htmlHelper)
        {
            var cmsRequestContext = htmlHelper.RequestContext();
            // Passes no factory, so this is only a check of what storage already holds.
            return cmsRequestContext.Storage<ClientValidationMessages>() != null;
        }

        public static HtmlString RenderValidationMessageContainer(this IHtmlHelper helper)
        {
            // Serializes the collection with Json.NET's default settings. HtmlString is not
            // HTML-encoded when written, so the JSON reaches the page as it is.
            var json = JsonConvert.SerializeObject(helper.GetClientMessages());
            return new HtmlString(json);
        }
    }
}
