/*
 * Holds one email address as a leaf inline node in the Markdig syntax tree; the address is set
 * once, at construction.
 */
using Markdig.Syntax.Inlines;

namespace QuaraNo.Cms.MarkdownParser.Email
{
    public class EmailLinkInline : LeafInline
    {
        public string Email { get; }

        public EmailLinkInline(string email)
        {
            Email = email;
        }
    }
}
