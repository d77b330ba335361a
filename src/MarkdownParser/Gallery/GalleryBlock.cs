using Markdig.Syntax;
using QuaraNo.Cms.MarkdownParser.Gallery;
using QuaraNo.Orm.Entities;
using BlockParser = Markdig.Parsers.BlockParser;

namespace QuaraNo.Cms.MarkdownParser.Gallery
{
    /// <summary>
    /// Block opened by a line starting with &lt;gallery&gt;. Like every CmsMarkdigBlockContext, it
    /// gets CmsContext bound before rendering.
    /// </summary>
    public class GalleryBlock : CmsMarkdigBlockContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GalleryBlock"/> class.
        /// </summary>
        /// <param name="parser">The parser.</param>
        public GalleryBlock(BlockParser parser)
            : base(parser)
        {
        }
    }
}
