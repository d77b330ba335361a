/*
 * Recognizes a line starting with <gallery>, in any letter case, and opens a GalleryBlock at that
 * position. The gallery renderer registered alongside this parser writes the block later.
 */
using Markdig.Helpers;
using Markdig.Parsers;
using Markdig.Syntax;

namespace QuaraNo.Cms.MarkdownParser.Gallery
{
    public class GalleryBlockParser : BlockParser
    {
        public const string EndTag = @"</gallery>";

        /// <summary>
        /// Initializes a new instance of the <see cref="GalleryBlockParser"/> class.
        /// </summary>
        public GalleryBlockParser()
        {
            // Markdig offers TryOpen only lines whose first character is listed here.
            OpeningCharacters = new[] { '<' };
        }

        public override BlockState TryOpen(BlockProcessor processor)
        {
            StringSlice line = processor.Line;
            int column = processor.Column;
            int sourcePosition = processor.Start;

            // Does the line begin with <gallery> (case insensitive)
            if (line.ToString().StartsWith("<gallery>", StringComparison.OrdinalIgnoreCase))
            {
                var block = new GalleryBlock(this)
                {
                    Column = column,
                    Span = new SourceSpan(sourcePosition, processor.Start),
                    IsOpen = true
                };
                processor.NewBlocks.Push(block);

                // The new block is pushed as open, and Continue reports that this parser took the
                // line.
                return BlockState.Continue;
            }

            // None leaves the line to the other block parsers, such as the built-in HTML block
            // parser.
            return BlockState.None;
        }
    }
}
