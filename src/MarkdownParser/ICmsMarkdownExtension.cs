namespace QuaraNo.Cms.MarkdownParser
{
    /// <summary>
    /// Marks a type CmsMarkdigHelper looks for; types that also implement Markdig's
    /// IMarkdownExtension are added to its pipeline.
    /// </summary>
    public interface ICmsMarkdownExtension
    {
    }
}
