/*
 * Appends text to a StringBuilder with <, >, &, " and ' replaced by HTML entities; every other
 * character is copied unchanged. One overload takes a string and one takes a builder, and both
 * return the target builder for chaining. For example, a<b & "c" becomes a&lt;b &amp;
 * &quot;c&quot;.
 */
using System.Linq;
using System.Text;

namespace QuaraNo.Cms.BBCode {
  public static class StringBuilderExtension {
    public static StringBuilder AppendEncoded(this StringBuilder builder, string text) {
      foreach (var c in text) {
        switch (c) {
          case '<':
            builder.Append("&lt;");
            break;
          case '>':
            builder.Append("&gt;");
            break;
          case '&':
            builder.Append("&amp;");
            break;
          case '"':
            builder.Append("&quot;");
            break;
          case '\'':
            builder.Append("&#39;");
            break;
          default:
            builder.Append(c);
            break;
        }
      }

      return builder;
    }

    /// <summary>
    /// Reads the source builder by index, encoding each character the same way as the string
    /// overload.
    /// </summary>
    public static StringBuilder AppendEncoded(this StringBuilder builder, StringBuilder text) {
      for (int i = 0; i < text.Length; i++) {
        var c = text[i];
        switch (c) {
          case '<':
            builder.Append("&lt;");
            break;
          case '>':
            builder.Append("&gt;");
            break;
          case '&':
            builder.Append("&amp;");
          break;
          case '"':
            builder.Append("&quot;");
            break;
          case '\'':
            builder.Append("&#39;");
            break;
          default:
            builder.Append(c);
            break;
        }
      }

      return builder;
    }
  }
}
