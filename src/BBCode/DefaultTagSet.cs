/*
 * Fills the inherited Tags collection with the default BBCode tags when constructed: inline b, u
 * and i, left/center/right alignment blocks, links, colour, quote and code blocks, images, lists
 * with their [*] items, and a comment tag. In the format strings, {0} receives the tag content and
 * {1} receives the single parameter where one is declared. The img and list tags render through
 * callbacks instead of a format string.
 */
using System.IO;
using System.Text;
using QuaraNo.Cms.BBCode.Progressive;
using QuaraNo.Common.Extensions;

namespace QuaraNo.Cms.BBCode
{
    public class DefaultTagSet : BBCodeParserConfiguration
    {
        public DefaultTagSet()
        {
            // Formatting tags
            Tags.Add(new BBTag("b", "<strong>{0}</strong>", eBBTagContent.Embed) { IsBlock = false });
            Tags.Add(new BBTag("u", "<u>{0}</u>", eBBTagContent.Embed) { IsBlock = false });
            Tags.Add(new BBTag("i", "<i>{0}</i>", eBBTagContent.Embed) { IsBlock = false });

            // Align tags
            Tags.Add(new BBTag("left", @"<div class=""BBAlignLeft"">{0}</div>", eBBTagContent.Embed).RemoveTrailingLineFeed(true));
            Tags.Add(new BBTag("center", @"<div class=""BBAlignCenter"">{0}</div>", eBBTagContent.Embed).RemoveTrailingLineFeed(true));
            Tags.Add(new BBTag("right", @"<div class=""BBAlignRight"">{0}</div>", eBBTagContent.Embed).RemoveTrailingLineFeed(true));

            // Links
            Tags.Add(new BBTag("url", @"<a href=""{0}"">{0}</a>", eBBTagContent.Literal) { IsBlock = false });
            // Has the same name as the entry above but takes a single parameter. Here the href
            // comes from the parameter and the embedded content becomes the link text, while the
            // literal entry uses the raw content for both.
            Tags.Add(new BBTag("url", @"<a href=""{1}"">{0}</a>", eBBTagContent.Embed, eBBTagParameters.Single) { IsBlock = false });

            // Colors
            Tags.Add(new BBTag("color", @"<span style=""color:{1};"">{0}</span>", eBBTagContent.Embed, eBBTagParameters.Single) { IsBlock = false }); 

            // Quotings
            Tags.Add(new BBTag("quote", @"<div class=""BBquote"">{0}</div>", eBBTagContent.Embed).RemoveTrailingLineFeed(true));
            Tags.Add(new BBTag("code", @"<pre class=""BBCodesrccode"">{0}</pre>", eBBTagContent.Embed, eBBTagParameters.None).RemoveTrailingLineFeed(true)); // Embed to allow nested tags
            
            // Graphics
            Tags.Add(new BBTag("img", eBBTagContent.Literal, eBBTagParameters.None,
            delegate (BBTag tag, string args, string Content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, System.Collections.Generic.Dictionary<string, string> parameters)
            {
                // The literal content goes through context.ResolveUrl and AppendEncoded to form
                // src. Only its file-name part becomes the alt text, so "pics/a.png" gives the alt
                // "a.png".
                result.Append($@"<img src=""{new StringBuilder().AppendEncoded(context.ResolveUrl(Content))}"" alt=""{new StringBuilder().AppendEncoded(Path.GetFileName(Content))}"" />");

            }) { IsBlock = false });


            // Lists
            Tags.Add(new ListTag("list", eBBTagContent.CustomParser, eBBTagParameters.Single, ListTag.ParseList) { IsBlock = true }.RemoveTrailingLineFeed(true));
            // There are two list entries, with and without a single parameter, so both [list=...]
            // and plain [list] are registered. Both render through ListTag.ParseList.
            Tags.Add(new ListTag("list", eBBTagContent.CustomParser, eBBTagParameters.None, ListTag.ParseList) { IsBlock = true }.RemoveTrailingLineFeed(true));
            // The cast makes a null delegate pick the callback constructor overload. The item text
            // is split out by ListTag, not by this entry.
            Tags.Add(new BBTag("*", eBBTagContent.CustomParser, eBBTagParameters.None, (BBCodeMatchParsingDelegate)null) { IsBlock = true });

            // Misc
            Tags.Add(new BBTag("comment", "", eBBTagContent.Literal).RemoveTrailingLineFeed(true));
        }
    }
}
