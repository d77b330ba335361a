using System.Net;
using System.Text;
namespace QuaraNo.Cms.BBCode.Progressive;

public static class DictionaryStringExtension {
    /// <summary>
    /// Converts a dictionary of key-value pairs to an HTML attribute string.
    /// </summary>
    /// <param name="dictionary">The key-value pairs for attributes.</param>
    public static string ToAttributeString(this Dictionary<string, string> dictionary) {
        var sb = new StringBuilder();
        
        foreach (var kvp in dictionary) {
            // Attributes are separated by single spaces with no leading or trailing space; an
            // empty dictionary gives an empty string.
            if (sb.Length > 0)
                sb.Append(" ");
            // Only values are HTML-encoded; keys are written exactly as they are.
            sb.AppendFormat("{0}=\"{1}\"", kvp.Key, WebUtility.HtmlEncode(kvp.Value));
        }


        return sb.ToString();
    }

}
