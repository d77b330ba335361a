/*
 * Turns stored article text into HTML for views according to its article format. ParseViewModel is
 * the dispatcher: it routes HTML, plain text, Markdown, partial-view, CMS BBCode and default
 * BBCode content to the matching ContentParser method. The extension methods only choose the text,
 * node ID and parser settings before calling it. ContentParser keeps the HTML helper it was built
 * with, and its FirstParagraphOnly flag is read when a BBCode context is created, so the flag must
 * be set before parsing.
 */
using System.Net;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.BBCode;
using QuaraNo.Cms.BBCode.TagSets.CmsTagset;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.MarkdownParser;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Html {
	public class ContentParser {
		public bool FirstParagraphOnly { get; set; } = false;

		public ContentParser(IHtmlHelper HtmlHelper) {
			this.HtmlHelper = HtmlHelper;
		}

		public virtual IHtmlHelper HtmlHelper { get; private set; }

		/// <summary>
		/// Rewrites app-relative URLs in place through IUrlHelper.Content; for example,
		/// href="~/img/a.png" becomes /img/a.png when the app runs at the site root. Values that do
		/// not start with "~" stay untouched.
		/// </summary>
		protected virtual void HandleUrlsInHtml(AngleSharp.Html.Dom.IHtmlDocument document, string attributeName, IUrlHelper urlHelper) {
			IEnumerable<IElement> elements = document.All.Where(m => m.HasAttribute(attributeName));
			foreach (var element in elements) {
				string attribute = element.GetAttribute(attributeName);
				if (attribute != null && attribute.StartsWith("~")) {
					element.SetAttribute(attributeName, urlHelper.Content(attribute));
				}
			}
		}

		public virtual HtmlString ParseHtml(CmsRequestContext requestContext, string html, uint? fkNode) {
			var urlHelper = requestContext.UrlHelper();
			return new HtmlString(FixUrlsInHtml(urlHelper, html));
		}

		public virtual string FixUrlsInHtml(IUrlHelper urlHelper, string html) {
			var parser = new HtmlParser();
			// Null input parses as an empty document, so the result is empty markup rather than an
			// exception.
			var document = parser.ParseDocument(html ?? string.Empty);
			HandleUrlsInHtml(document, "href", urlHelper);
			HandleUrlsInHtml(document, "src", urlHelper);
			// Only the body's inner markup is returned, so any head content in the stored HTML is
			// dropped.
			return document.Body?.InnerHtml;
		}

		public virtual HtmlString ParseText(string text) {
			// Plain text is fully HTML-encoded, so any markup in it is shown literally.
			return new HtmlString( WebUtility.HtmlEncode(text));
		}

		public virtual HtmlString ParseMarkdown(string markdown, ViewNodeModel model) {
			return this.ParseMarkdown(this.HtmlHelper, model, markdown, model?.Node.Id);
		}

		public virtual HtmlString ParseMarkdown(string markdown, object model) {
			// Without a view node model, the Markdown helper receives null as the node ID.
			return this.ParseMarkdown(this.HtmlHelper, model, markdown, null);
		}

		public virtual HtmlString ParseMarkdown(IHtmlHelper htmlHelper, object model, string markdown, uint? fkNode) {
			// The Markdown helper comes from request services and gets the model and node ID along
			// with the text.
			return new HtmlString( htmlHelper.GetService<CmsMarkdownHelper>().Parse(htmlHelper, htmlHelper.RequestContext(), model, markdown, fkNode));
		}

		public virtual HtmlString ParsePartialView(string partialView, object model) {
			var writer = new StringWriter();
			// Blocks on the async partial render through Result, then buffers its output into a
			// string using the default HTML encoder.
			this.HtmlHelper.PartialAsync(partialView, model, this.HtmlHelper.ViewData).Result.WriteTo(writer, System.Text.Encodings.Web.HtmlEncoder.Default);
			return new HtmlString( writer.ToString());
		}

		public virtual BBCodeCmsContext CreateBBCodeContext(uint? fkNode, ArticleModel articleModel) {
			// Each call builds a fresh context with relative URLs, paragraph creation on and
			// AbsoluteUrlTarget on. FirstBlockElementOnly mirrors FirstParagraphOnly as it is at
			// this moment.
			return new BBCodeCmsContext() {
				FkNode = fkNode,
				HtmlHelper = this.HtmlHelper,
				RequestContext = this.HtmlHelper.RequestContext(),
				AbsoluteUrls = false,
				FirstBlockElementOnly = this.FirstParagraphOnly,
				CreateParagraphs = true,
				AbsoluteUrlTarget = true
			};
		}

		public virtual HtmlString ParseBBCodeCms(string article, uint? fkNode, ArticleModel model) {
			// The two BBCode entry points differ only in the tag set key, "cms" or "default".
			return this.ParseBBCode(BBCodeConfigurationContainer.Instance["cms"], this.CreateBBCodeContext(fkNode, model), article );
		}

		public virtual HtmlString ParseBBCode(string article, uint? fkNode, ArticleModel model) {
			return this.ParseBBCode(BBCodeConfigurationContainer.Instance["default"], this.CreateBBCodeContext(fkNode, model), article);
		}

		public virtual HtmlString ParseBBCode(BBCodeParserConfiguration tagSet, BBCodeCmsContext bbcodeContext, string article) {
			return new HtmlString( new BBCodeProgressiveParser().Parse(article.AsSpan(), tagSet, bbcodeContext));
		}
	}

	public static class ParseContextHtmlHelperExtensions {
		public static HtmlString ParseBBCodeDefault(this IHtmlHelper htmlHelper, string body) {
			return htmlHelper.ParseBBCode(BBCodeConfigurationContainer.Instance["default"], body, false);
		}

		public static HtmlString ParseBBCodeCms(this IHtmlHelper htmlHelper, string body) {
			return htmlHelper.ParseBBCodeCms(body, false);
		}

		public static HtmlString ParseBBCodeCms(this IHtmlHelper htmlHelper,string body, bool UseAbsoluteUrls) {
			ContentParser parser = new ContentParser(htmlHelper);
			BBCodeCmsContext bbcodeContext = parser.CreateBBCodeContext(null, null);
			// AbsoluteUrls is overridden after creation because CreateBBCodeContext always sets it
			// to false.
			bbcodeContext.AbsoluteUrls = UseAbsoluteUrls;
			return parser.ParseBBCode(BBCodeConfigurationContainer.Instance["cms"], bbcodeContext, body);
		}

		public static HtmlString ParseBBCode(this IHtmlHelper htmlHelper, BBCodeParserConfiguration bbcodes, string body, bool UseAbsoluteUrls) {
			ContentParser parser = new ContentParser(htmlHelper);
			BBCodeCmsContext bbcodeContext = parser.CreateBBCodeContext(null, null);
			bbcodeContext.AbsoluteUrls = UseAbsoluteUrls;
			return parser.ParseBBCode(bbcodes, bbcodeContext, body);
		}

		public static HtmlString ParseBBCode(this IHtmlHelper htmlHelper, BBCodeParserConfiguration bbcodes, string body, BBCodeCmsContext bbcodeContext) {
			ContentParser parser = new ContentParser(htmlHelper);
			return parser.ParseBBCode(bbcodes, bbcodeContext, body);
		}

		public static HtmlString ParseArticleModel(this IHtmlHelper htmlHelper, ArticleModel model) {
			return htmlHelper.ParseViewModel(model.ArticleFormat, model.Article, model.Id, model);
		}
		public static HtmlString ParseArticleShortModel(this IHtmlHelper htmlHelper, ArticleModel model) {
			// Falls back to the full article when no short version is stored.
			return htmlHelper.ParseViewModel(model.ArticleFormat, model.ArticleShort ?? model.Article, model.Id, model);
		}


		public static HtmlString ParseViewModel(this IHtmlHelper htmlHelper, ViewNodeModel model) {
			ContentParser parser = new ContentParser(htmlHelper);
			return htmlHelper.ParseViewModel(model.ArticleFormat, model.Article, model.Node?.Id, model, parser);
		}


		public static HtmlString ParseFirstParagraphViewModel(this IHtmlHelper htmlHelper, ViewNodeModel model) {
			ContentParser parser = new ContentParser(htmlHelper);
			// Set before ParseViewModel so that CreateBBCodeContext copies it into
			// FirstBlockElementOnly. Within ContentParser it affects only the BBCode formats.
			parser.FirstParagraphOnly = true;
			return htmlHelper.ParseViewModel(model.ArticleFormat, model.Article, model.Node?.Id, model, parser);
		}

		public static HtmlString ParseFirstParagraphArticleModel(this IHtmlHelper htmlHelper, ArticleModel model) {
			ContentParser parser = new ContentParser(htmlHelper);
			parser.FirstParagraphOnly = true;
			return htmlHelper.ParseViewModel(model.ArticleFormat, model.Article, model.Id, model, parser);
		}


		public static HtmlString ParseViewModel(this IHtmlHelper htmlHelper, eNodeArticleFormat? articleFormat, string article, uint? fkNode, object model) {
			ContentParser parser = new ContentParser(htmlHelper);
			return htmlHelper.ParseViewModel(articleFormat, article, fkNode, model, parser);
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call to it fails to compile.
		/// </summary>
		[Obsolete("Dont use!", true)]
		public static HtmlString ParseViewModel(this IHtmlHelper htmlHelper, eNodeArticleFormat? articleFormat, string article, uint? fkNode, object model, BBCodeCmsContext contextOverride ) {
			ContentParser parser = new ContentParser(htmlHelper);
			return htmlHelper.ParseViewModel(articleFormat, article, fkNode, model, parser);
		}

		public static HtmlString ParseViewModel(this IHtmlHelper htmlHelper, eNodeArticleFormat? articleFormat, string article, uint? fkNode, object model, ContentParser parser) {
			// A null or unlisted format falls through to the NotImplementedException; for example,
			// a null articleFormat matches no case.
			switch (articleFormat) {
				case eNodeArticleFormat.Html:
					return parser.ParseHtml(htmlHelper.RequestContext(), article, fkNode);
				case eNodeArticleFormat.Text:
					return parser.ParseText(article);
				case eNodeArticleFormat.Markdown:
					return parser.ParseMarkdown(htmlHelper, model, article, fkNode);
				case eNodeArticleFormat.PartialView:
					// Only the first line of the article is used, as the partial view name.
					return parser.ParsePartialView(article.FirstLine(), model);
				case eNodeArticleFormat.BBCodeCms:
					// A model that is not an ArticleModel arrives here as null.
					return parser.ParseBBCodeCms( article, fkNode, model as ArticleModel);
				case eNodeArticleFormat.BBCode:
					return parser.ParseBBCode(article, fkNode, model as ArticleModel);

			}
			throw new NotImplementedException("Article format is not implemented at the moment");
		}


	}
}
