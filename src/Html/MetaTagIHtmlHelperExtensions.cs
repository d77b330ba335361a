/*
 * Builds a keywords meta tag from the page tags followed by the base tags. Each tag is
 * XML-attribute-encoded and the tags are comma-joined. The result stays near 155 characters, and
 * it is an empty HtmlString when no tag fits.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html {
	public static class MetaTagIHtmlHelperExtensions {
		public static HtmlString MetaTagKeywords( this IHtmlHelper htmlHelper, List<string> Tags ) {
			return htmlHelper.MetaTagKeywords(Tags, null);
		}

		public static HtmlString MetaTagKeywords(this IHtmlHelper htmlHelper, List<string> Tags, List<string> baseTags) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (Tags != null && Tags.Count > 0) {
				foreach (string keywords in Tags) {
					// Length is measured before encoding, plus one for the comma. The first tag
					// that would pass 155 ends its loop, so shorter tags after it are never tried.
					if (sb.Length + keywords.Length + 1 > 155) {
						break;
					}
					if (sb.Length > 0) {
						sb.Append(",");
					}

					sb.Append(keywords.EncodeXmlAttributeCharacters());
				}
			}

			if (baseTags != null && baseTags.Count > 0) {
				foreach (var tag in baseTags) {
					if (sb.Length + tag.Length + 1 > 155) {
						break;
					}

					if (sb.Length > 0) {
						sb.Append(",");
					}

					sb.Append(tag.EncodeXmlAttributeCharacters());
				}
			}

			if (sb.Length > 0) {
				sb.Insert(0, "<meta name=\"keywords\" content=\"");
				sb.Append("\" />");
			}
			return new HtmlString(sb.ToString());
		}
	}
}
