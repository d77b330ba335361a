using System.Text;
using QuaraNo.Cms.BBCode.Progressive;
using QuaraNo.Common.Formatting;

namespace QuaraNo.Cms.BBCode.Extensions;

public static class BBCodeParserExtension {
    /// <summary>
    /// Parses a BBCode string into its formatted output.
    /// </summary>
    /// <param name="bbcodeString"></param>
    /// <param name="tagSet">The tag set to be used by each serializer instance.</param>
    /// <param name="context">The user given context</param>
    /// <returns></returns>
    public static string ParseBBCode(this string bbcodeString, BBCodeParserConfiguration tagSet, BBCodeContext context) {
        // Null or empty input is returned unchanged.
        if (string.IsNullOrEmpty(bbcodeString))
            return bbcodeString;
        var tokenAnalyser = new TokenTextAnalyser();

        // Step 1: Segment string by tag.
        var spans = tokenAnalyser.Tokenize(bbcodeString.AsSpan());

        // Step 2: Parse recursively
        var buffer = new StringBuilder();
        // Output accumulates in buffer; the top level starts with no parent tag at index 0, level 0.
        BBCodeProgressiveParser.Analyze(tagSet, context, spans, buffer, bbcodeString.AsSpan(), null, 0, 0, null, false, false);

        return buffer.ToString();
    }
    
}
