/*
 * DynamicNode subtype whose Url override is a plain settable auto-property.
 */
namespace QuaraNo.Cms.Routing
{
    public class RedirectNode : QuaraNo.Cms.Nodes.DynamicNode
    {
        public override string Url { get; set; }
    }
}
