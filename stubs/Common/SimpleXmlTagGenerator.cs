// Stands in for the missing QuaraNo.Common library: small HTML/XML tag writer.
using System.Text;

namespace QuaraNo.Common.Extensions;

public static class SimpleXmlTagGenerator
{
    static readonly HashSet<string> VoidElements = new(StringComparer.OrdinalIgnoreCase)
        { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "source", "track", "wbr" };

    /// <summary>
    /// &lt;tag a="v"&gt;content&lt;/tag&gt;; attribute values are encoded. innerTag false encodes the content as text,
    /// null/true inserts it as markup. Empty content gives &lt;tag /&gt; for an HTML void element (input, img, br, ...) unless
    /// closedTag; every other element gets its end tag. indent/trailingLineBreak add whitespace.
    /// </summary>
    public static string Create(string tag, IDictionary<string, string> attributes, string htmlContent = null, bool? innerTag = null, bool closedTag = false, bool indent = false, bool trailingLineBreak = false)
    {
        var sb = new StringBuilder();
        sb.Append('<').Append(tag);
        AppendAttributes(sb, attributes);
        if (string.IsNullOrEmpty(htmlContent) && !closedTag && VoidElements.Contains(tag))
            sb.Append(" />");
        else
        {
            sb.Append('>');
            var content = innerTag == false ? System.Net.WebUtility.HtmlEncode(htmlContent ?? "") : htmlContent ?? "";
            if (indent && content.Length > 0)
                sb.Append(Environment.NewLine).Append(Indent(content)).Append(Environment.NewLine);
            else
                sb.Append(content);
            sb.Append(CreateCloseTag(tag));
        }
        if (trailingLineBreak)
            sb.Append(Environment.NewLine);
        return sb.ToString();
    }

    public static string Create(string tag, string htmlContent, bool indent = false, bool trailingLineBreak = false) =>
        Create(tag, null, htmlContent, null, true, indent, trailingLineBreak);

    public static string CreateOpenTag(string tag, IDictionary<string, string> attributes)
    {
        var sb = new StringBuilder().Append('<').Append(tag);
        AppendAttributes(sb, attributes);
        return sb.Append('>').ToString();
    }

    public static string CreateCloseTag(string tag) => $"</{tag}>";

    static void AppendAttributes(StringBuilder sb, IDictionary<string, string> attributes)
    {
        if (attributes == null)
            return;
        foreach (var a in attributes.Where(a => !string.IsNullOrEmpty(a.Key)))
        {
            sb.Append(' ').Append(a.Key);
            if (a.Value != null)
                sb.Append("=\"").Append(a.Value.EncodeXmlAttributeCharacters()).Append('"');
        }
    }

    static string Indent(string content) =>
        string.Join(Environment.NewLine, content.TrimEnd('\r', '\n').Split('\n').Select(l => "\t" + l.TrimEnd('\r')));
}
