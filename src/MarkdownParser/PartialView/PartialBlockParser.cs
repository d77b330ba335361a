/*
 * Recognizes a line starting with <partial>, in any letter case, and opens a PartialBlock for it.
 * PartialObjectRenderer later reads the view path between the tags from the block's lines.
 */
using Markdig.Helpers;
using Markdig.Parsers;
using Markdig.Syntax;

namespace QuaraNo.Cms.MarkdownParser.PartialView
{
    public class PartialBlockParser : BlockParser
    {
        public const string StartTag = "<partial>";
        public const string EndTag = @"</partial>";

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialBlockParser"/> class.
        /// </summary>
        public PartialBlockParser()
        {
            // Markdig offers TryOpen only lines that begin with this character.
            OpeningCharacters = new[] { '<' };
        }

        public override BlockState TryOpen(BlockProcessor processor)
        {
            StringSlice line = processor.Line;
            int column = processor.Column;
            int sourcePosition = processor.Start;

            // Does the line begin with <partial> (case insensitive)
            if (line.ToString().StartsWith(StartTag, StringComparison.OrdinalIgnoreCase))
            {
                var block = new PartialBlock(this)
                {
                    Column = column,
                    Span = new SourceSpan(sourcePosition, processor.Start),
                    IsOpen = true
                };
                processor.NewBlocks.Push(block);

                // Continue reports that this parser took the line; None below leaves it to other
                // parsers.
                return BlockState.Continue;
            }

            return BlockState.None;
        }
    }
}
