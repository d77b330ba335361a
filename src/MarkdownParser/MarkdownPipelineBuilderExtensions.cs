/*
 * Adds TargetLinkExtension to a pipeline builder at most once and returns that builder so calls
 * can be chained.
 */
using Markdig;

namespace QuaraNo.Cms.MarkdownParser
{
    public static class MarkdownPipelineBuilderExtensions
    {
        public static MarkdownPipelineBuilder UseTargetLinkExtension(this MarkdownPipelineBuilder pipeline)
        {
            var extensions = pipeline.Extensions;
            if (!extensions.Contains<TargetLinkExtension>())
                extensions.Add(new TargetLinkExtension());

            return pipeline;
        }
    }
}
