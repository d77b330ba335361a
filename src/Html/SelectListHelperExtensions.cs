/*
 * Converts key/value models and dictionaries into MVC SelectListItem lists. Key/value lists are
 * converted here. Dictionaries go to a SelectListHelper resolved from the request's services, and
 * the parameterless overloads return that helper itself.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Common;

namespace QuaraNo.Cms.Html
{
    public static class SelectListHelperExtensions
    {
        public static List<SelectListItem> SelectList(this IHtmlHelper htmlHelper, IEnumerable<KeyValueModel> list, bool addEmpty)
        {
            return FromKeyValueModel(list, addEmpty);
        }

        public static List<SelectListItem> FromKeyValueModel(IEnumerable<KeyValueModel> list, bool addEmpty)
        {
            // A null list is rejected with an explicit NullReferenceException instead of yielding
            // an empty list.
            if (list == null)
            {
                throw new NullReferenceException();
            }

            var ret = new List<SelectListItem>();

            if (addEmpty)
            {
                // The blank item has null Text and Value and is placed first, before all rows.
                ret.Add(new SelectListItem());
            }

            foreach (var row in list)
            {
                ret.Add(new SelectListItem()
                {
                    Text = row.Label,
                    Value = ConvertValue.To<string>(row.Id),
                });
            }

            return ret;
        }

        /// <summary>
        /// Returns the same service as SelectList().
        /// </summary>
        [Obsolete]
        public static SelectListHelper SelectLists(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.GetService<SelectListHelper>();
        }

        public static SelectListHelper SelectList(this IHtmlHelper htmlHelper)
        {
            return htmlHelper.GetService<SelectListHelper>();
        }

        public static List<SelectListItem> SelectList<K, V>(this IHtmlHelper htmlHelper, Dictionary<K, V> dictionary)
        {
            return htmlHelper.GetService<SelectListHelper>().FromDictionary<K, V>(dictionary);
        }

        public static List<SelectListItem> SelectList<K, V>(this IHtmlHelper htmlHelper, Dictionary<K, V> dictionary, bool addEmpty)
        {
            return htmlHelper.GetService<SelectListHelper>().FromDictionary<K, V>(dictionary, addEmpty);
        }
    }
}
