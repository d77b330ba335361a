/*
 * Pulls parts out of one tokenized BBCode tag in the source text: its name, its quoted name-value
 * attribute pairs, or the single value after '='. Each method takes the whole source span and a
 * Part that gives the tag's start index, segment type and parameter style, plus a length that
 * covers the tag from '[' through ']'. The Part's Parameters value decides which method applies,
 * and MultipleParameters and SingleParameter return null for an opening tag of another style.
 * MultipleParameters walks the tag as a character state machine and throws on any character
 * outside its grammar.
 */
using QuaraNo.Common.Formatting;

namespace QuaraNo.Cms.BBCode.Progressive;

/// <summary>
/// Extension method to support BBCode parsing and formatting.
/// </summary>
public static class BBCodeStringExtension {

    /// <summary>
    /// Extracts the tag name from a BBCode tag (e.g., [code] or [/code]).
    /// Supports both opening and closing tags.
    /// </summary>
    /// <param name="txt">The full string containing the BBCode tag.</param>
    /// <param name="lengthOfPart">Part-related length used for slicing.</param>
    /// <param name="current">The current token part with positional information.</param>
    /// <returns>The tag name without attributes or closing slashes, or <c>null</c> for other segments.</returns>
    public static string TagName(this ReadOnlySpan<char> txt, int lengthOfPart, Part current) {
        string tagName;
        if (current.SegmentType == ParserSegmentType.Opening) {
            if (current.Parameters == TagParameters.SingleParameter) {
                // The name runs from just after '[' up to the '=', and the min keeps it inside the
                // tag when the first '=' lies further on. For "[url=x]" at index 0, IndexOf gives
                // 4, endOfTag is 3 and the name is "url".
                var endOfTag = int.Min(txt.Slice(current.Index).IndexOf("=".AsSpan()) - 1, lengthOfPart - 1);
                tagName = txt.Slice(current.Index + 1, endOfTag).ToString();
            } else if (current.Parameters == TagParameters.MultipleParameters) {
                // Works the same way, but the name ends at the first space, so "[code lang="cs"]"
                // gives endOfTag 4 and the name "code".
                var endOfTag = int.Min(txt.Slice(current.Index).IndexOf(" ".AsSpan()) - 1, lengthOfPart - 1);
                tagName = txt.Slice(current.Index + 1, endOfTag).ToString();
            } else {
                // A bare tag drops only its brackets: "[b]" has length 3, so one character from
                // index 1 gives "b".
                tagName = txt.Slice(current.Index + 1, lengthOfPart - 2).ToString();
            }

        } else if (current.SegmentType == ParserSegmentType.Closing) {
            // A closing tag also skips the slash: "[/b]" with length 4 gives Slice(2, 1), which is
            // "b".
            tagName = txt.Slice(current.Index + 2, lengthOfPart - 3).ToString();
        } else {
            return null;
        }

        return tagName;
    }

    /// <summary>
    /// Parses multiple BBCode parameters into a dictionary of key-value pairs.
    /// Values must be enclosed in single or double quotes.
    /// </summary>
    /// <param name="txt">The BBCode string segment containing parameters (e.g., [code lang="cs" highlight="11-12,14"]).</param>
    /// <param name="current"></param>
    /// <param name="length">The length of the part to parse.</param>
    /// <returns>
    /// A dictionary of parameter names and their corresponding values.
    /// Returns <c>null</c> if the segment is an opening tag without multi-parameter style.
    /// </returns>
    public static Dictionary<string, string> MultipleParameters(this ReadOnlySpan<char> txt, Part current, int length) {
        // Closing segments are not skipped here and go through the scan below; only opening tags
        // of another style return null.
        bool skipParsing = current.Parameters is not TagParameters.MultipleParameters &&
                           current.SegmentType is ParserSegmentType.Opening;

        if (skipParsing) return null;

        Dictionary<string, string> parameters = new();
        // Each bound stays -1 until it is set for the attribute being read; the finish bounds are
        // exclusive.
        int attributeNameBegin = -1, attributeNameFinish = -1, attributeValueStart = -1, attributeValueFinish = -1;


        var quoteSymbol = AttributeQuoteStyle.Double;
        // The scan expects '[' first, then the tag name, then space-separated name="value" pairs.
        // For [code lang="cs"] it goes to Slash, then AttributeName over "code",
        // AttributeStartingName at the space, AttributeColon over "lang", AttributeEqual, the
        // value states over cs, AttributeCommit at the closing quote and Close at ']', which adds
        // lang → cs.
        var parserState = FormatTokens.Open;

        for (var i = current.Index; i < current.Index + length; i++) {
            var c = txt[i];

            switch (parserState) {
                // After a closing quote only ']' or a space may follow, so two pairs need at least
                // one space between them.
                case FormatTokens.AttributeCommit: {
                        if (c == ']') {
                            parserState = FormatTokens.Close;
                        } else if (c == ' ') {
                            parserState = FormatTokens.AttributeWhitespace;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }
                case FormatTokens.AttributeValue:
                case FormatTokens.AttributeStartingValue: {

                        // The value starts at the first character after the opening quote. For an
                        // empty value such as a="" that character is the closing quote, so an
                        // empty string is stored.
                        if (attributeValueStart < 0) attributeValueStart = i;
                        // Only the quote kind that opened the value ends it, so the other kind can
                        // appear inside it; there is no escape for the same kind.
                        var attributeValueEnded = (quoteSymbol == AttributeQuoteStyle.Single && c is '\'') ||
                                                  (quoteSymbol == AttributeQuoteStyle.Double && c is '"');
                        if (attributeValueEnded) {

                            parserState = FormatTokens.AttributeCommit;
                            // Dictionary.Add throws on a repeated name, and names are compared
                            // case-sensitively here.
                            parameters.Add(
                                txt.Slice(attributeNameBegin, attributeNameFinish - attributeNameBegin).ToString(),
                                txt.Slice(attributeValueStart, i - attributeValueStart).ToString());

                            attributeNameBegin = attributeNameFinish = attributeValueStart = attributeValueFinish = -1;
                        } else {
                            // A value may not span lines.
                            if (c == '\n' || c == '\r') {
                                throw new Exception("Unexpected character in bbcode tag");
                            }

                            parserState = FormatTokens.AttributeValue;
                        }
                        break;
                    }
                // An unquoted value is rejected.
                case FormatTokens.AttributeEqual: {
                        if (c == '"') {
                            parserState = FormatTokens.AttributeStartingValue;
                            quoteSymbol = AttributeQuoteStyle.Double;
                        } else if (c == '\'') {
                            parserState = FormatTokens.AttributeStartingValue;
                            quoteSymbol = AttributeQuoteStyle.Single;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }
                // Reads an attribute name: letters or digits continue it and '=' ends it, so a
                // space before '=' or a hyphen in the name throws.
                case FormatTokens.AttributeColon: {
                        if (char.IsLetterOrDigit(c)) {
                            parserState = FormatTokens.AttributeColon;
                        } else if (c == '=') {
                            parserState = FormatTokens.AttributeEqual;
                            attributeNameFinish = i;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }
                case FormatTokens.AttributeWhitespace:
                // Extra spaces between pairs are skipped, and the next name must start with a
                // letter or digit.
                case FormatTokens.AttributeStartingName: {
                        if (c == ' ') break;
                        if (char.IsLetterOrDigit(c)) {
                            parserState = FormatTokens.AttributeColon;
                            attributeNameBegin = i;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }

                // Reads the tag name, which may contain '!'; its bounds are recorded but it is not
                // added to the result.
                case FormatTokens.AttributeName: {
                        if (c == ' ') {
                            parserState = FormatTokens.AttributeStartingName;
                            attributeNameFinish = i;
                        } else if (char.IsLetterOrDigit(c) || c == '!') {
                            parserState = FormatTokens.AttributeName;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }
                // This state is reached right after '[', and a '/' here throws.
                case FormatTokens.Slash: {
                        if (char.IsLetterOrDigit(c)) {
                            parserState = FormatTokens.AttributeName;
                            attributeNameBegin = i;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }

                // The Close state set at ']' also lands here, so any character after ']' within
                // length must be '['.
                case FormatTokens.Open:
                default: {
                        if (c == '[') {
                            parserState = FormatTokens.Slash;
                        } else {
                            throw new Exception("Unexpected character in bbcode tag");
                        }
                        break;
                    }
            }


        }


        // Holds only the attribute pairs, keyed as they are written in the tag.
        return parameters;
    }

    /// <summary>
    /// Parses a single BBCode parameter 
    /// </summary>
    /// <param name="txt"></param>
    /// <param name="current"></param>
    /// <param name="lengthPart">Part's length</param>
    /// <returns></returns>
    public static string SingleParameter(this ReadOnlySpan<char> txt, Part current, int lengthPart) {

        // As in MultipleParameters, only opening tags of another style return null.
        if (current.Parameters != TagParameters.SingleParameter &&
            current.SegmentType == ParserSegmentType.Opening)
            return null;

        var assignIndicatorIndex =
            current.Index + txt.Slice(current.Index).IndexOf("=".AsSpan());
        return txt
            .Slice(assignIndicatorIndex + 1, int.Max(0, current.Index + lengthPart - 2 - assignIndicatorIndex))
            .ToString();

    }



}
