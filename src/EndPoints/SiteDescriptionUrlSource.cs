/*
 * Sets whether a site description URL comes from an action or a node.
 */
namespace QuaraNo.Cms.EndPoints
{
    public enum SiteDescriptionUrlSource
    {
        Action,
        Node,
    }
}
