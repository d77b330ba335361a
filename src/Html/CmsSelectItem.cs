/*
 * Pairs an optional numeric id with a display label.
 */
namespace QuaraNo.Cms.Html
{
    public class CmsSelectItem
    {
        public uint? Id { get; set; }

        public string Label { get; set; }
    }
}
