/*
 * Turns BBCode text into HTML. The text is split into parts, and each opening tag that matches a
 * configured BBTag starts a recursive Analyze call that renders the content up to the closing tag.
 * The caller then wraps that content with the tag's OnMatch callback or its Replace format string.
 * Each nested call returns the index of the closing part so the outer loop can resume after it, or
 * -1 when none was found; in that case the opening tag is written as plain text. Paragraph state
 * and line-feed suppression are kept in locals, and AddPlainText changes them by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaraNo.Cms.BBCode.Progressive;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Convert;
using QuaraNo.Common.Formatting;
using QuaraNo.Common;

namespace QuaraNo.Cms.BBCode {
  public class BBCodeProgressiveParser {
    /// <summary>
    /// Shared by every instance and call; Parse uses it only to split the input into parts.
    /// </summary>
    private static TokenTextAnalyser textAnalyzer = new TokenTextAnalyser();

    [Obsolete]
    public string Parse(ref string text, BBCodeParserConfiguration configuration, BBCodeContext context) => this.Parse(text.AsSpan(), configuration, context);

    public string Parse(ReadOnlySpan<char> text, BBCodeParserConfiguration configuration, BBCodeContext context) {
      bool debug = false;
      var tokens = textAnalyzer.Tokenize(text);

      if (debug) 
        tokens.DebugParts(text.ToString().AsSpan(), configuration?.Logger);

      var ret = new StringBuilder();

      // Top-level call: no parent tag, first part, level 0, no length cap, not inside a block and
      // no stop on list items; the returned index is not needed here.
      Analyze(configuration, context, tokens, ret, text, null, 0, 0, null, false, false);

      return ret.ToString();
    }

    /// <summary>
    /// Writes rendered HTML into result. It returns the index of the part that closes parentTag, or
    /// the index of a ListItemSibling part when returnOnListItem is set. Otherwise it returns -1,
    /// after running out of parts or stopping early in first-block mode.
    /// </summary>
    public static int Analyze(BBCodeParserConfiguration tagSet, BBCodeContext context, List<Part> parts, StringBuilder result, ReadOnlySpan<char> text, BBTag parentTag, int indexFrom, int level, int? limitTextLength, bool inBlock, bool returnOnListItem) {
      int setOn = -1;
      bool forceNoLF = false;
      bool inParagraph = false;

      for (int i = indexFrom; i < parts.Count; i++) {
        var item = parts[i];
        var position = item.Index;
        // A part runs from its own Index to the next part's Index, or to the end of the text. For
        // example, parts at 0 "[b]", 3 "hi" and 5 "[/b]" in a 9-character text give lengths 3, 2
        // and 4.
        var length = (i < parts.Count - 1) ? parts[i + 1].Index : text.Length;

        // The cap applies to the end offset, not to the part's length: with a cap of 4, a part
        // spanning 0..9 is cut to 0..4, so partLength is 4.
        if (limitTextLength > 0 && limitTextLength < length)
          length = limitTextLength.Value;

        var partLength = length - position;

        if (item.SegmentType == ParserSegmentType.ListItemSibling && returnOnListItem) {
          return i;
        }

        if (item.SegmentType == ParserSegmentType.NewLine) {
          // In paragraph mode a newline closes an open paragraph instead of being written out;
          // without paragraphs it becomes nothing, "\n" or "<br />".
          if (context != null && context.CreateParagraphs) {
            if (inBlock && inParagraph) {
              result.Append("</p>");
              inParagraph = false;
              inBlock = false;

              // In first-block mode, parsing stops after the first closed paragraph and falls
              // through to return -1.
              if (context.FirstBlockElementOnly && context.CreateParagraphs)
                break;
            }
          }
          else if (forceNoLF) {

          } 
          else if (parentTag != null && parentTag.Content == eBBTagContent.Literal) {
            result.Append("\n");
          } 
          else if(tagSet.ReplaceLineFeed) {
            result.Append("<br />");
          }
          else {
            result.Append("\n");
          }

          
          // Suppression covers only the first newline after a tag with RemoveTrailingLF.
          forceNoLF = false;
        }
        else if (item.SegmentType == ParserSegmentType.Text) {
          var currentPart = text.Slice(position, partLength).ToString();

          result.AddPlainText(currentPart, tagSet, context, parentTag, ref inBlock, ref inParagraph, ref forceNoLF);
        }
        else if (item.SegmentType == ParserSegmentType.Close) {
          // Tag names are compared ignoring case. A closing tag that does not belong to the
          // current parent is copied as written, without encoding.
          if (parentTag is not null && string.Equals(parentTag.Key, BBCodeStringExtension.TagName(text, partLength, item), StringComparison.OrdinalIgnoreCase)) /* found */
                return i;
          else
            result.Append(text.Slice(position, partLength));
        }
        else if (item.SegmentType == ParserSegmentType.Open) {
          // Inside a literal tag, nested opening tags are not interpreted; they are output as
          // encoded text.
          if (parentTag is not null && parentTag.Content == eBBTagContent.Literal) {
            result.AppendEncoded(text.Slice(position, partLength).ToString());
            continue;
          }

          BBTag current = null;
          var currentTag = BBCodeStringExtension.TagName(text, partLength, item);

          // The parameter form is part of the lookup, so a tag with no parameter and the same tag
          // with "=value" can resolve to different BBTag entries.
          current = FindMatchingTag(tagSet, currentTag, item.Parameters);
          StringBuilder subnode = null;

          if (current != null && current.Content == eBBTagContent.CustomParser) {
            var tmp = new StringBuilder();
            // The custom analyser writes into a scratch builder and returns the part index to
            // resume from; a negative result means it did not handle the tag, so the tag text is
            // encoded instead. The cast requires CustomParser tags to be BBTagCustomAnalyser
            // instances.
            if ((setOn = ((BBTagCustomAnalyser)current).Analyze(tagSet, context, tmp, text, parts, i, level + 1)) >= 0) {
              result.Append(tmp);
              forceNoLF = current.RemoveTrailingLF;
              i = setOn;
            }
            else
              result.AppendEncoded(text.Slice(position, partLength).ToString());
          }
          else if (current != null && current.NoClosingTag) {
            // A tag without a closing tag emits only its Replace text, and nothing after it is
            // parsed as its content.
            result.Append(current.Replace);
          } else {
            if (current != null) {
              // The child call starts with inBlock set, so plain text inside a tag never opens a
              // paragraph of its own.
              setOn = Analyze(tagSet, context, parts, subnode = new StringBuilder(), text, current, i + 1, level + 1, limitTextLength, true, false);

              if (setOn >= 0) {
                if (context != null && context.CreateParagraphs) {
                  // A block element closes an open paragraph before it is written; an inline
                  // element opens one when none is open.
                  if (current.IsBlock && inBlock && inParagraph) {
                    result.Append("</p>");
                    inParagraph = false;
                    inBlock = false;

                    if (context.FirstBlockElementOnly && context.CreateParagraphs && level == 0)
                      break;
                  }
                  else if(!inBlock && !inParagraph && !current.IsBlock) {
                    result.Append("<p>");
                    inParagraph = true;
                    inBlock = true;
                  }
                }

                // The callback receives the tag's rendered inner HTML and its parameters, and
                // writes its output into mt.
                if (current.OnMatch != null) {
                  var mt = new StringBuilder();

                  switch (current.Parameters) {
                    case eBBTagParameters.Single:
                      current.OnMatch(current, BBCodeStringExtension.SingleParameter(text, item, partLength), subnode.ToString(), mt, tagSet, context, null);
                      break;
                    case eBBTagParameters.Multiple:
                      var parm = BBCodeStringExtension.MultipleParameters(text, item, partLength);

                      // Multiple parameters are reduced to the tag's ParameterLimit keys before
                      // use.
                      if (current.ParameterLimit != null)
                        parm = parm.LimitParametersToTagLimit(current);

                      current.OnMatch(current, null, subnode.ToString(), mt, tagSet, context, parm);
                      break;
                    default:
                      current.OnMatch(current, null, subnode.ToString(), mt, tagSet, context, null);
                      break;
                  }


                  result.Append(mt);
                }
                else {
                  switch (current.Content) {
                    case eBBTagContent.CustomParser:
                      throw new Exception("A custom parser tag should have the onMatch delegate set");
                    case eBBTagContent.Literal:
                    case eBBTagContent.Embed:
                      switch (current.Parameters) {
                        case eBBTagParameters.Single:
                          // Replace is a format string: {0} is the rendered content and {1} is the
                          // encoded single parameter, or an empty string when there is none.
                          result.AppendFormat(current.Replace, subnode.ToString(), new StringBuilder().AppendEncoded(BBCodeStringExtension.SingleParameter(text, item, partLength) ?? string.Empty).ToString());
                          break;
                        case eBBTagParameters.Multiple:
                          var parm = BBCodeStringExtension.MultipleParameters(text, item, partLength);

                          if (current.ParameterLimit != null)
                            parm = parm.LimitParametersToTagLimit(current);

                          // Here {1} is the parameters rendered as an attribute string.
                          result.AppendFormat(current.Replace, subnode.ToString(), parm.ToAttributeString());
                          break;
                        default:
                          result.AppendFormat(current.Replace, subnode.ToString());
                          break;
                      }
                      break;
                    case eBBTagContent.NoContent:
                      result.Append(current.Replace);
                      break;
                  }
                }

                forceNoLF = current.RemoveTrailingLF;
                // The loop's i++ then moves to the part after the closing tag.
                i = setOn;

                // Parsing stops here only in first-block mode at the top level with no paragraph
                // open, that is, right after a block element has been written.
                if (context == null || !context.FirstBlockElementOnly || !context.CreateParagraphs || level != 0 || inParagraph)
                    continue;
                else
                    break;
              } 
              else {
                // Without a matching close, the opening tag becomes plain text and the subnode
                // output is discarded. The following parts are then parsed again at this level.
                var currentpart = text.Slice(position, partLength).ToString();
                result.AddPlainText(currentpart, tagSet, context, parentTag, ref inBlock, ref inParagraph, ref forceNoLF);
              }
            }
            else {
              var currentpart = text.Slice(position, partLength).ToString();
              result.AddPlainText(currentpart, tagSet, context, parentTag, ref inBlock, ref inParagraph, ref forceNoLF);
            }
          }


        }
        else {
          // Any other segment type, including a ListItemSibling when not returning on it, is
          // treated as text.
          var currentpart = text.Slice(position, partLength).ToString();

          result.AddPlainText(currentpart, tagSet, context, parentTag, ref inBlock, ref inParagraph, ref forceNoLF);
        }
      }

      // Closes a paragraph still open when the parts run out.
      if (inParagraph && context != null && context.CreateParagraphs && inBlock) {
        result.Append("</p>");
        inBlock = false;
      }

      return -1;
    }


    /// <summary>
    /// Returns the first configured tag whose key matches ignoring case and whose parameter kind
    /// matches the token's, or null. Any token kind other than Multiple or Single requires a tag
    /// with None.
    /// </summary>
    private static BBTag FindMatchingTag(BBCodeParserConfiguration tagSet, string tag, TagParameters parameters) {
      BBTag current = null;

      foreach (var y in tagSet.Tags) {
        if (y.Key.Equals(tag, StringComparison.OrdinalIgnoreCase)) {
          switch (parameters) {
            case TagParameters.Multiple:
              if (y.Parameters == eBBTagParameters.Multiple)
                current = y;

              break;
            case TagParameters.Single:
              if (y.Parameters == eBBTagParameters.Single)
                current = y;

              break;
            default:
              if (y.Parameters == eBBTagParameters.None)
                current = y;

              break;
          }

          if (current != null)
            break;
        }
      }
      return current;
    }
  }
}
