/*
 * Appends a run of plain text for the BBCode parser. When paragraph mode is on, no block is open
 * and the text is not inside a block tag, it first opens a paragraph and records that through the
 * ref flags. The text itself is then HTML-encoded when the configuration asks for it, or appended
 * as written.
 */
using System;
using System.Linq;
using System.Text;

namespace QuaraNo.Cms.BBCode {
  public static class StringbuilderBBcodeAnalyserExtensions {
    public static void AddPlainText(
        this StringBuilder result, 
        string currentPart,
        BBCodeParserConfiguration tagSet, 
        BBCodeContext context, 
        BBTag parentTag, 
        ref bool inBlock,
        ref bool inParagraph,
        ref bool noNewLineAfterTag
    ) {

      if (context != null && context.CreateParagraphs) {
        if (parentTag == null || !parentTag.IsBlock) {
          if (!inBlock) {
            // A whitespace-only run outside any block is dropped, so blank gaps between blocks do
            // not create empty paragraphs.
            if (currentPart.Length > 0 && char.IsWhiteSpace(currentPart[0]) && currentPart.Slim().Length == 0) {
              return;
            }


            result.Append("<p>");
            inParagraph = true;
            inBlock = true;
          }
        }
      }

      // Text after a tag cancels that tag's trailing line-feed suppression, so the next newline is
      // kept.
      noNewLineAfterTag = false;

      if (parentTag != null && parentTag.Content == eBBTagContent.Literal) {
        // A tag with its own handler gets the text as written and encodes what it writes.
        if (tagSet.SimpleHTMLEncode && parentTag.OnMatch == null) {
          result.AppendEncoded(currentPart);
        }
        else {
          result.Append(currentPart);
        }
      }
      else if (tagSet.SimpleHTMLEncode) {
        result.AppendEncoded(currentPart);
      } 
      else {
        result.Append(currentPart);
      }
    }


  }
}
