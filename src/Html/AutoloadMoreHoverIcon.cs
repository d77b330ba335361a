/*
 * Describes one hover-menu entry that Json.NET reads and writes under the names icon, title and
 * click.
 */
using Newtonsoft.Json;

namespace QuaraNo.Cms.Html
{
    public class AutoloadMoreHoverIcon
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("click")]
        public JavascriptExpressionModel Click { get; set; }
    }
}
