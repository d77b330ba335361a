/*
 * Adds the gallery syntax to Markdig: the parser at pipeline build time and GalleryObjectRenderer
 * when a renderer is set up. AddIfNotAlready keeps at most one of each.
 */
using Markdig;
using Markdig.Renderers;

namespace QuaraNo.Cms.MarkdownParser.Gallery
{
    public class GalleryMarkdownExtension : IMarkdownExtension, ICmsMarkdownExtension
    {
        public void Setup(MarkdownPipelineBuilder pipeline)
        {
            pipeline.BlockParsers.AddIfNotAlready(new GalleryBlockParser());
        }

        public void Setup(MarkdownPipeline pipeline, IMarkdownRenderer renderer)
        {
            renderer.ObjectRenderers.AddIfNotAlready(new GalleryObjectRenderer());
        }
    }
}
