/*
 * Renders a model property as a text box wired to a client-side date picker. The three CmsDate
 * overloads first turn their attributes into one dictionary. CmsDate then builds a
 * DateTimePickerSettings from the current culture and walks the caller's attributes: class names
 * are merged, keys recognized as picker options are folded into the settings, and every other key
 * passes through as an HTML attribute. A placeholder and a value type are added only when the
 * caller gave none. The settings are then serialized with Newtonsoft.Json into
 * data-datetimepicker, and the element service builds the final text box.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Newtonsoft.Json;
using QuaraNo.Cms.Requests;
using QuaraNo.Common;
using QuaraNo.Common.Convert;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms.Html;

public static class CmsDateHtmlHelperExtension
{
    /// <summary>
    /// Keys of htmlAttributes that CmsDate reads as picker options instead of HTML attributes; Time
    /// and TimePicker drive the same setting, and Unknown falls through to the HTML attributes like
    /// an unrecognized key.
    /// </summary>
    public enum DateTimePickerAttributes
    {
        [EnumDefaultValue]
        Unknown = 0,
        DayOfWeekStart = 1,
        Weeks = 2,
        DateSelection = 3,
        Range = 4,
        ValidateOnBlur = 5,

        /// <summary>
        /// Add time selection
        /// </summary>
        Time = 6,

        TimePicker = 7,

        Inline = 8,

        DatePicker = 9,

        MinDate = 10,
        MaxDate = 11,
        MultipleMonths = 12
    }

    public static HtmlString CmsDate<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression)
    {
        // The cast selects the dictionary overload rather than the object one; the null is
        // replaced by an empty dictionary there.
        return CmsDate(htmlHelper, expression, (IDictionary<string, object>)null);
    }

    /// <summary>
    /// Datepicker.
    /// </summary>
    public static HtmlString CmsDate<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression,
        object htmlAttributes)
    {
        return CmsDate(htmlHelper, expression, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
    }

    /// <summary>
    /// Datepicker.
    /// </summary>
    public static HtmlString CmsDate<TModel, TProperty>(
        this IHtmlHelper<TModel> htmlHelper,
        System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression,
        IDictionary<string, object> htmlAttributes)
    {
        // Null becomes an empty dictionary so the attribute loop below needs no guard.
        if (htmlAttributes == null)
        {
            htmlAttributes = new Dictionary<string, object>();
        }

        var info = htmlHelper.GetCulture();
        var dateTimeFormatInfo = info.DateTimeFormat;
        // The culture's first weekday becomes the default week start as its DayOfWeek number, so
        // Monday for de-DE gives 1; a DayOfWeekStart attribute replaces it in the loop.
        var weekDayStart = dateTimeFormatInfo.FirstDayOfWeek;
        var showDate = true;
        // showTime is fixed to false here, so format, calformat, placeholder and data-valuetype
        // all take their date-only branch; a Time attribute changes only the timepicker flag.
        var showTime = false;

        var datetimePickerAttributes = new Dictionary<string, object>();
        // Class names go into a set seeded with "date", so a caller who passes "date" or repeats a
        // name still gets each name once.
        var classAttributes = new HashSet<string> { "date" };

        var datetimePickerSettings = new DateTimePickerSettings
        {
            datePicker = showDate,
            timepicker = showTime,
            lang = info.TwoLetterISOLanguageName,
            format = !showTime ? info.DateTimePickerFormat() : info.DateTimePickerWithTimeFormat(),
            calformat = !showTime ? info.DateMomentFormat() : info.DateTimeMomentFormat(),
            dayOfWeekStart = (int)weekDayStart,
            closeOnWithoutClick = true,
            parsers = info.DayjsParseFormats(),
        };

        foreach (var attribute in htmlAttributes)
        {
            var htmlAttribute = attribute.Key.To<HtmlElementAttributes>();

            if (htmlAttribute == HtmlElementAttributes.Class)
            {
                // Each space-separated class name is added to the set, and continue keeps class
                // out of the pass-through dictionary, because one merged class attribute is added
                // after the loop.
                classAttributes.Add(attribute.Value.AsString().Slim().Split(' '));
                continue;
            }

            // Keys that convert to a picker option are consumed into the settings; any other key
            // is copied unchanged into the element's attributes.
            if (attribute.Key.To<DateTimePickerAttributes?>() is { } dateTimePickerAttributes)
            {
                switch (dateTimePickerAttributes)
                {
                    // MinDate, MaxDate and DateSelection/Range share one DateRange created on
                    // first use. The time part is dropped, so a value at 14:30 becomes midnight of
                    // that day. All of them write the same min and max, so the key enumerated
                    // later wins.
                    case DateTimePickerAttributes.MinDate:
                        (datetimePickerSettings.range ??= new DateTimePickerSettings.DateRange()).min = attribute.Value.To<DateTime?>().To(t => t?.Date);
                        break;
                    case DateTimePickerAttributes.MaxDate:
                        (datetimePickerSettings.range ??= new DateTimePickerSettings.DateRange()).max = attribute.Value.To<DateTime?>().To(t => t?.Date);
                        break;
                    case DateTimePickerAttributes.Inline:
                        datetimePickerSettings.inline = attribute.Value.To<bool>();
                        break;
                    case DateTimePickerAttributes.ValidateOnBlur:
                        datetimePickerSettings.validateOnBlur = attribute.Value.To<bool>();
                        break;
                    case DateTimePickerAttributes.DayOfWeekStart:
                        {
                            // Replaces the culture default set above with the given weekday,
                            // stored as its number.
                            datetimePickerSettings.dayOfWeekStart = attribute.Value.To<DayOfWeek?>().To(dow => (int?)dow);
                            break;
                        }
                    case DateTimePickerAttributes.Weeks:
                        datetimePickerSettings.weeks = attribute.Value.To<bool>();
                        break;
                    case DateTimePickerAttributes.DateSelection:
                    case DateTimePickerAttributes.Range:
                        {
                            // Bounds come from DateTime.Today when the page is rendered.
                            // TodayAndFuture allows today onward, Future starts tomorrow and Past
                            // ends yesterday; any other value leaves the range as it is.
                            switch (attribute.Value.To<DateSelection>())
                            {
                                case DateSelection.TodayAndFuture:
                                    (datetimePickerSettings.range ??= new DateTimePickerSettings.DateRange()).min = DateTime.Today;
                                    break;
                                case DateSelection.Future:
                                    (datetimePickerSettings.range ??= new DateTimePickerSettings.DateRange()).min = DateTime.Today.AddDays(1);
                                    break;
                                case DateSelection.Past:
                                    (datetimePickerSettings.range ??= new DateTimePickerSettings.DateRange()).max = DateTime.Today.AddDays(-1);
                                    break;
                                default:
                                    break;
                            }

                            break;
                        }
                    case DateTimePickerAttributes.DatePicker:
                        datetimePickerSettings.datePicker = attribute.Value.To<bool?>();
                        break;
                    case DateTimePickerAttributes.MultipleMonths:
                        datetimePickerSettings.multipleMonths = attribute.Value.To<bool?>();
                        break;
                    // Time and TimePicker are aliases for the same flag.
                    case DateTimePickerAttributes.Time:
                    case DateTimePickerAttributes.TimePicker:
                        datetimePickerSettings.timepicker = attribute.Value.To<bool?>();
                        break;

                    // Option names with no handler here, such as Unknown, are passed through as
                    // plain HTML attributes.
                    default:
                        datetimePickerAttributes.Add(attribute.Key, attribute.Value);
                        break;
                }
            }
            else
            {
                datetimePickerAttributes.Add(attribute.Key, attribute.Value);
            }
        }

        // The merged class set is joined with spaces, for example "date form-control".
        datetimePickerAttributes.Add("class", classAttributes.JoinSet(" "));

        // A placeholder from the caller is kept, matched regardless of case. Otherwise the
        // culture's short date pattern is lowercased, so en-US M/d/yyyy shows as m/d/yyyy.
        if (!datetimePickerAttributes
            .FirstOrNull(c =>
                string.Equals(c.Key, "placeholder", StringComparison.OrdinalIgnoreCase)).HasValue)
        {
            datetimePickerAttributes.Add("placeholder",
                !showTime ? dateTimeFormatInfo.ShortDatePattern.ToLower() : dateTimeFormatInfo.ShortDatePattern.ToLower() + " " + dateTimeFormatInfo.ShortTimePattern.ToLower());
        }

        if (!datetimePickerAttributes
            .FirstOrNull(c =>
                string.Equals(c.Key, "data-valuetype", StringComparison.OrdinalIgnoreCase)).HasValue)
        {
            // data-valuetype is only defaulted as well, and with showTime false the default is
            // always "date".
            datetimePickerAttributes.Add("data-valuetype",
                !showTime ? "date" : "datetime");
        }

        // Every call registers the date client-validation message and the LitePicker script with
        // the helper.
        htmlHelper.RegisterValidationMessage(eClientValidationMessages.Date);
        htmlHelper.RequiresScript(eClientScript.LitePicker);

        // litePicker is set after the loop, so no attribute can turn it off. AddOrReplace then
        // overwrites any data-datetimepicker the caller passed through. Newtonsoft's defaults keep
        // the lowercase property names as written and emit unset properties as null.
        datetimePickerSettings.litePicker = true;
        datetimePickerAttributes.AddOrReplace("data-datetimepicker", JsonConvert.SerializeObject(datetimePickerSettings));

        // The element service builds the text box from the expression and the attributes assembled
        // above.
        return htmlHelper.GetCmsElementService().CreateElement(htmlHelper, HtmlElement.Textbox, expression, datetimePickerAttributes);
    }
}

/// <summary>
/// Option bag serialized to JSON into data-datetimepicker; its lowercase property names appear in
/// the JSON exactly as declared.
/// </summary>
public class DateTimePickerSettings
{
    public Boolean? litePicker { get; set; }
    public Boolean? datePicker { get; set; }
    public Boolean? timepicker { get; set; }
    public String lang { get; set; }
    public String format { get; set; }
    public String calformat { get; set; }
    public List<String> parsers { get; set; }

    //Use DayOfWeek enum
    public Int32? dayOfWeekStart { get; set; }

    /// <summary>
    /// CmsDate never sets closeOnDateSelect, minDate, disabledDates or the scroll flags, so from it
    /// they serialize as null.
    /// </summary>
    public Boolean? closeOnDateSelect { get; set; }
    public Boolean? closeOnWithoutClick { get; set; }
    public Boolean? validateOnBlur { get; set; }
    public Boolean? weeks { get; set; }

    public Int32? minDate { get; set; }

    public DateRange range { get; set; }

    [Obsolete]
    public List<DateTime> disabledDates { get; set; }

    public Boolean? scrollInput { get; set; }
    public Boolean? scrollMonth { get; set; }
    public Boolean? scrollTime { get; set; }

    public Boolean? inline { get; set; }

    public Boolean? multipleMonths { get; set; }

    /// <summary>
    /// Date bounds filled by MinDate, MaxDate and DateSelection/Range; CmsDate never fills exclude.
    /// </summary>
    public class DateRange
    {
        public DateTime? min { get; set; }
        public DateTime? max { get; set; }
        public List<DateTime> exclude { get; set; }
    }
}
