/*
 * Registers the <partial> block parser at build time and PartialObjectRenderer on the renderer.
 * Implementing ICmsMarkdownExtension places it among the types CmsMarkdigHelper instantiates.
 */
using Markdig;
using Markdig.Renderers;
using QuaraNo.Cms.MarkdownParser.Gallery;

namespace QuaraNo.Cms.MarkdownParser.PartialView
{
    public class PartialMarkdownExtension : IMarkdownExtension, ICmsMarkdownExtension
    {
        public void Setup(MarkdownPipelineBuilder pipeline)
        {
            pipeline.BlockParsers.AddIfNotAlready(new PartialBlockParser());
        }

        public void Setup(MarkdownPipeline pipeline, IMarkdownRenderer renderer)
        {
            renderer.ObjectRenderers.AddIfNotAlready(new PartialObjectRenderer());
        }
    }
}
