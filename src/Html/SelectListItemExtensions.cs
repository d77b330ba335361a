/*
 * Renders select list items as a string of option tags through SimpleXmlTagGenerator, one tag per
 * item in list order. The extended overload also writes its DataProperty and DataRecord objects as
 * JSON in data-prop and data-rec attributes. That JSON uses JsonConvert's default settings, not
 * MVC's. A null list gives an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using QuaraNo.Common;

namespace QuaraNo.Cms.Html
{
    public static class SelectListItemExtensions
    {
        public static string ListToOptions(this List<SelectListItemExtended> selectList)
        {
            var stringBuilder = new StringBuilder();
            if (selectList != null)
            {
                // One dictionary serves every item; clearing it at the top of the loop keeps one
                // item's attributes from carrying into the next option.
                var options = new Dictionary<string, string>();
                foreach (var item in selectList)
                {
                    options.Clear();
                    // A null or empty value leaves out the value attribute, so per HTML the option
                    // submits its text instead.
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        options.Add("value", item.Value);
                    }
                    if (item.DataProperty != null)
                    {
                        options.Add("data-prop", JsonConvert.SerializeObject(item.DataProperty));
                    }
                    if (item.DataRecord != null)
                    {
                        options.Add("data-rec", JsonConvert.SerializeObject(item.DataRecord));
                    }

                    stringBuilder.Append(QuaraNo.Common.Extensions.SimpleXmlTagGenerator.Create("option", options, item.Text));
                }
            }
            return stringBuilder.ToString();
        }

        public static string ListToOptions(this List<SelectListItem> selectList)
        {
            var stringBuilder = new StringBuilder();
            if (selectList != null)
            {
                var options = new Dictionary<string, string>();
                foreach (var item in selectList)
                {
                    options.Clear();
                    if (!string.IsNullOrEmpty(item.Value))
                        options.Add("value", item.Value);

                    stringBuilder.Append(QuaraNo.Common.Extensions.SimpleXmlTagGenerator.Create("option", options, item.Text));
                }
            }
            return stringBuilder.ToString();
        }
    }
}
