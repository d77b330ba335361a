using Markdig;
using Markdig.Extensions.AutoLinks;
using Markdig.Parsers;
using Markdig.Renderers;
using Markdig.Syntax.Inlines;

namespace QuaraNo.Cms.MarkdownParser.Email
{
    /// <summary>
    /// Turns angle-bracketed email addresses into an email link inline.
    /// </summary>
    public class EmailLinkInlineParser : InlineParser, ICmsMarkdownExtension
    {
        public EmailLinkInlineParser() 
        { 
        }

        public override bool Match(InlineProcessor processor, ref Markdig.Helpers.StringSlice slice)
        {
            // A '<' followed directly by '@' is rejected at once.
            if (slice.CurrentChar == '<' && slice.PeekChar() != '@')
            {
                var start = slice.Start;

                slice.NextChar();
                // Scans to the first closing bracket; stops at whitespace or at the end of the
                // slice if none exists.
                while (!slice.IsEmpty && slice.CurrentChar != '>' && !char.IsWhiteSpace(slice.CurrentChar))
                {
                    slice.NextChar();
                }

                if (!slice.IsEmpty && slice.CurrentChar == '>')
                {
                    var email = slice.Text.Substring(start + 1, slice.Start - start - 1);
                    // This rejects text with no '@', as well as text where '@' is the first
                    // character.
                    if (email.IndexOf('@') <= 0)
                    {
                        return false;
                    }
                    processor.Inline = new EmailLinkInline(email);
                    // The span runs from the '<' to the '>', both included.
                    processor.Inline.Span = new Markdig.Syntax.SourceSpan(start, slice.Start);
                    // Moves past the '>' so that parsing resumes after the link.
                    slice.NextChar();
                    return true;
                }
            }

            return false;
        }

        public void Setup(MarkdownPipelineBuilder pipeline)
        {
            // The Contains check means repeated Setup calls still add only one instance of this
            // parser.
            if (!pipeline.InlineParsers.Contains<EmailLinkInlineParser>())
            {
                pipeline.InlineParsers.Insert(0, new EmailLinkInlineParser());
            }
        }

        public void Setup(MarkdownPipeline pipeline, IMarkdownRenderer renderer)
        {
        }
    }
}
