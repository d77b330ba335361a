/*
 * Abstract Markdig leaf block that carries a settable CMS helper context.
 */
using Markdig.Parsers;
using Markdig.Syntax;

namespace QuaraNo.Cms.MarkdownParser;
public abstract class CmsMarkdigBlockContext(BlockParser parser) : LeafBlock(parser)
{
    public virtual MarkdigHelperContext CmsContext { get; set; }
}
