/*
 * Carries the text of a single tag and nothing else.
 */
namespace QuaraNo.Cms.Nodes
{
    using QuaraNo.Orm.Entities;

    public class NodeTagModel
    {
        public string Tag { get; set; }
    }
}
