/*
 * Moves stylesheet rules into inline style attributes through PreMailer.Net and returns only the
 * rewritten HTML.
 */
using PreMailer.Net;

namespace QuaraNo.Cms.Html
{
	public class CssInlineHelper
	{
		public virtual string MoveCssInline(string html)
		{
			var inline = PreMailer.Net.PreMailer.MoveCssInline(html, false, "#ignore", null, false, false, null, false, false);
			return inline.Html;
		}
	}
}
