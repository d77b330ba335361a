/*
 * Holds a node, its tab nodes and a title, all of them settable.
 */
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Portal;
public interface ICmsPortalNodeView
{
    SiteNode Node { get; set; }
    List<SiteNode> Tabs { get; set; }
    string Title { get; set; }
}
