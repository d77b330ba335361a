/*
 * Serializes a value with the Newtonsoft settings MVC is configured with, and wraps the text in
 * HtmlString so Razor writes it without HTML encoding; it throws when those options cannot be
 * resolved from the services.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Text.Json;

namespace QuaraNo.Cms.Html
{
    public static class JsonConvertExtensions
    {
        public static HtmlString Serialize(this IHtmlHelper htmlHelper, object value)
        {
            var mvcOptions = htmlHelper.GetService<Microsoft.Extensions.Options.IOptions<Microsoft.AspNetCore.Mvc.MvcNewtonsoftJsonOptions>>()
                ?? throw new System.Exception("Newtonsoft json options are missing");

            return new HtmlString(JsonConvert.SerializeObject(value, mvcOptions.Value.SerializerSettings));
        }
    }
}
