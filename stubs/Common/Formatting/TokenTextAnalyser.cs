// Stands in for the missing QuaraNo.Common library: the BBCode tokenizer and filename normalisation for markdown.
using System.Text;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Common.Formatting;

public enum ParserSegmentType
{
    Text = 0,
    /// <summary>One line break (\r\n, \n or \r).</summary>
    NewLine = 1,
    /// <summary>[tag], [tag=value] or [tag a="b" c='d'].</summary>
    Open = 2, Opening = Open,
    /// <summary>[/tag].</summary>
    Close = 3, Closing = Close,
    /// <summary>[*].</summary>
    ListItemSibling = 4,
}

public enum TagParameters
{
    None = 0,
    /// <summary>[tag=value].</summary>
    Single = 1, SingleParameter = Single,
    /// <summary>[tag name="v" …].</summary>
    Multiple = 2, MultipleParameters = Multiple,
}

public enum AttributeQuoteStyle { Double, Single }

public enum FormatTokens { Open, Slash, AttributeName, AttributeStartingName, AttributeWhitespace, AttributeColon, AttributeEqual, AttributeStartingValue, AttributeValue, AttributeCommit, Close }

/// <summary>A segment of the text; it runs from Index to the Index of the next part (or the end).</summary>
public class Part
{
    public int Index { get; set; }
    public ParserSegmentType SegmentType { get; set; }
    public TagParameters Parameters { get; set; }
    public override string ToString() => $"{Index}:{SegmentType}{(Parameters != TagParameters.None ? "/" + Parameters : null)}";
}

/// <summary>Splits BBCode text into consecutive text, line break and tag parts.</summary>
public class TokenTextAnalyser
{
    public List<Part> Tokenize(ReadOnlySpan<char> text)
    {
        var parts = new List<Part>();
        void Add(int index, ParserSegmentType type, TagParameters parameters = TagParameters.None)
        {
            if (type == ParserSegmentType.Text && parts.Count > 0 && parts[^1].SegmentType == ParserSegmentType.Text) return;
            parts.Add(new Part { Index = index, SegmentType = type, Parameters = parameters });
        }
        for (int i = 0; i < text.Length;)
        {
            char c = text[i];
            if (c == '\r' || c == '\n')
            {
                Add(i, ParserSegmentType.NewLine);
                i += c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
            }
            else if (c == '[' && MatchTag(text, i, out var length, out var type, out var parameters))
            {
                Add(i, type, parameters);
                i += length;
            }
            else
            {
                Add(i, ParserSegmentType.Text);
                i++;
            }
        }
        return parts;
    }

    static bool NameChar(char c) => char.IsLetterOrDigit(c) || c == '!';

    /// <summary>Recognises a tag at text[start] == '['; the grammar is the one the CMS's parameter parsers accept.</summary>
    static bool MatchTag(ReadOnlySpan<char> text, int start, out int length, out ParserSegmentType type, out TagParameters parameters)
    {
        length = 0; type = ParserSegmentType.Text; parameters = TagParameters.None;
        int i = start + 1, n = text.Length;
        if (i + 1 < n && text[i] == '*' && text[i + 1] == ']') { length = 3; type = ParserSegmentType.ListItemSibling; return true; }
        bool closing = i < n && text[i] == '/';
        if (closing) i++;
        int nameStart = i;
        while (i < n && NameChar(text[i])) i++;
        if (i == nameStart || i >= n) return false;
        if (text[i] == ']') { length = i + 1 - start; type = closing ? ParserSegmentType.Close : ParserSegmentType.Open; return true; }
        if (closing) return false;
        if (text[i] == '=')
        {
            // [tag=value]: the value runs to the first ']' on the same line
            for (int j = i + 1; j < n && text[j] != '\r' && text[j] != '\n'; j++)
                if (text[j] == ']') { length = j + 1 - start; type = ParserSegmentType.Open; parameters = TagParameters.Single; return true; }
            return false;
        }
        if (text[i] != ' ') return false;
        // [tag a="b" c='d']: spaces, name, '=', quoted value on one line, repeated; ends right after a value
        while (i < n && text[i] == ' ')
        {
            while (i < n && text[i] == ' ') i++;
            int attributeStart = i;
            while (i < n && char.IsLetterOrDigit(text[i])) i++;
            if (i == attributeStart || i + 1 >= n || text[i] != '=' || (text[i + 1] != '"' && text[i + 1] != '\'')) return false;
            char quote = text[i + 1];
            i += 2;
            while (i < n && text[i] != quote && text[i] != '\r' && text[i] != '\n') i++;
            if (i >= n || text[i] != quote) return false;
            i++;
            if (i < n && text[i] == ']') { length = i + 1 - start; type = ParserSegmentType.Open; parameters = TagParameters.Multiple; return true; }
        }
        return false;
    }
}

public static class PartListExtensions
{
    /// <summary>Logs every part with its text (debug level).</summary>
    public static void DebugParts(this List<Part> parts, ReadOnlySpan<char> text, ILogger logger)
    {
        if (logger == null || parts == null) return;
        for (int i = 0; i < parts.Count; i++)
        {
            int end = i + 1 < parts.Count ? parts[i + 1].Index : text.Length;
            logger.LogDebug("{Part} {Text}", parts[i], text[parts[i].Index..end].ToString());
        }
    }
}

public static class Normalize
{
    /// <summary>Makes an upload's file name safe inside a markdown link: no whitespace, brackets, parentheses or other link-breaking characters.</summary>
    public static string NormalizeFilenameForMarkdown(string filename)
    {
        if (string.IsNullOrEmpty(filename)) return filename;
        var sb = new StringBuilder(filename.Length);
        foreach (var c in filename.Trim())
        {
            if (char.IsWhiteSpace(c) || "[](){}<>\"'`*#|\\/?%&^~!".Contains(c)) { if (sb.Length > 0 && sb[^1] != '-') sb.Append('-'); }
            else sb.Append(c);
        }
        return sb.ToString().Replace("-.", ".").Trim('-');
    }
}
