using Markdig.Parsers;

namespace QuaraNo.Cms.MarkdownParser.PartialView
{
    /// <summary>
    /// Holds the lines of a &lt;partial&gt; block. The renderer reads the view path from them.
    /// </summary>
    public class PartialBlock : CmsMarkdigBlockContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartialBlock"/> class.
        /// </summary>
        /// <param name="parser">The parser.</param>
        public PartialBlock(BlockParser parser)
            : base(parser)
        {
        }
    }
}
