/*
 * Renders a culture-aware time picker textbox for a model expression. The caller's attributes are
 * copied into a new dictionary: class values are merged with "time", a ValidateOnBlur key is taken
 * out and fed into the picker options instead of being rendered, and the other keys pass through.
 * Defaults for placeholder and value type are then added, and the picker settings are serialized
 * as JSON into data-datetimepicker. The DateTimePicker script is then requested, and the CMS
 * element service builds the textbox.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaraNo.Cms.Html
{
    public static class CmsTimePickerHtmlHelperExtension
    {
        /// <summary>
        /// Attribute keys the picker consumes itself; a key that converts to one of these is not
        /// written to the element.
        /// </summary>
        public enum TimePickerAttributes
        {
            ValidateOnBlur
        }

        public static HtmlString CmsTimePicker<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            return htmlHelper.CmsTimePicker(expression, (IDictionary<string, object>)null);
        }

        public static HtmlString CmsTimePicker<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression, object htmlAttributes)
        {
            return htmlHelper.CmsTimePicker(expression, Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }

        public static HtmlString CmsTimePicker<TModel, TProperty>(this IHtmlHelper<TModel> htmlHelper, System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression, IDictionary<string, object>? htmlAttributes)
        {
            if (htmlAttributes == null) { htmlAttributes = new Dictionary<string, object>(); }
            var culture = htmlHelper.RequestContext().Culture().Current;
            var validateOnBlur = false;
            var newAttributes = new Dictionary<string, object>();
            // A set, so a class the caller lists twice, or "time" given again, appears only once;
            // a caller class of "time big big" adds just big.
            var classValues = new HashSet<string>();
            classValues.Add("time");
            foreach (var at in htmlAttributes)
            {
                if (QuaraNo.Common.ConvertValue.To<HtmlElementAttributes>(at.Key) == HtmlElementAttributes.Class)
                { classValues.Add(at.Value.AsString().Slim().Split(' ')); continue; }
                var attrkey = QuaraNo.Common.ConvertValue.To<TimePickerAttributes?>(at.Key);
                if (attrkey.HasValue)
                {
                    switch (attrkey)
                    {
                        case TimePickerAttributes.ValidateOnBlur:
                            validateOnBlur = QuaraNo.Common.ConvertValue.To<bool>(at.Value);
                            break;
                        default:
                            newAttributes.Add(at.Key, at.Value);
                            break;
                    }
                    continue;
                }
                newAttributes.Add(at.Key, at.Value);
            }
            newAttributes.Add("class", classValues.JoinSet(" "));
            // This is only a default, used when the caller gives no placeholder; the culture's
            // short time pattern is lowercased, so HH:mm gives hh:mm.
            if (!newAttributes.ContainsKey("placeholder")) { newAttributes.Add("placeholder", culture.DateTimeFormat.ShortTimePattern.ToLower()); }
            if (!newAttributes.ContainsKey("data-valuetype")) { newAttributes.Add("data-valuetype", "time"); }
            // AddOrReplace overwrites any data-datetimepicker the caller passed, unlike
            // placeholder and data-valuetype above; format stays H:i whatever the culture, while
            // displayFormats follows the culture.
            newAttributes.AddOrReplace("data-datetimepicker", Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                useCurrent = false,
                useStrict = true,
                locale = culture.TwoLetterISOLanguageName,
                format = "H:i",
                displayFormats = culture.TimeMomentFormat(),
                autoFocus = true,
                validateOnBlur = validateOnBlur,
                showClear = false,
                showTimeZone = false,
                showDefaultTime = false

            }));

            htmlHelper.RequiresScript(eClientScript.DateTimePicker);
            return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.Textbox, expression, newAttributes);
        }
    }
}
