/*
 * Gives which articles a list selects: All (0) or News.
 */
namespace QuaraNo.Cms.Nodes;

public enum ListArticleSelection
{
    All = 0,
    News = 1,
}
