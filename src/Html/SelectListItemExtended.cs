/*
 * Adds two untyped data slots to a standard select list item.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html
{
    public class SelectListItemExtended : SelectListItem
    {
        public object DataProperty { get; set; }

        public object DataRecord { get; set; }
    }
}
