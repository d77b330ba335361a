/*
 * Produces the HTML for an article's opening part, choosing the parser call from the article's
 * stored format. Text, Markdown and partial-view articles pass only the article's first line. The
 * two BBCode formats parse the whole article but ask the parser for the first block element only.
 * HTML articles pass the whole article together with the request context and id.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using QuaraNo.Cms.BBCode;
using QuaraNo.Cms.BBCode.TagSets;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms
{
    public static class ArticleModelExtensions
    {
        public static HtmlString FirstParagraph(this ArticleModel model, IHtmlHelper htmlHelper)
        {
            var parser = new ContentParser(htmlHelper);

            // A null format becomes the enum's zero value and is handled by whichever case matches
            // that value.
            switch (model.ArticleFormat.GetValueOrDefault())
            {
                case eNodeArticleFormat.Html:
                    return parser.ParseHtml(htmlHelper.RequestContext(), 
                        model.Article, 
                        model.Id);
                case eNodeArticleFormat.Text:
                    return parser.ParseText(model.Article.FirstLine());
                case eNodeArticleFormat.Markdown:
                    return parser.ParseMarkdown(htmlHelper, model, model.Article.FirstLine(), model.Id);
                case eNodeArticleFormat.PartialView:
                    return parser.ParsePartialView(model.Article.FirstLine(), model);
                case eNodeArticleFormat.BBCodeCms:
                    var cmsTagSetContext = parser.CreateBBCodeContext(model.Id, model);
                    cmsTagSetContext.FirstBlockElementOnly = true;
                    return parser.ParseBBCode(BBCodeConfigurationContainer.Instance["cms"],
                        cmsTagSetContext,
                        model.Article);
                case eNodeArticleFormat.BBCode:
                    var defaultTagSetContext = parser.CreateBBCodeContext(model.Id, model);
                    defaultTagSetContext.FirstBlockElementOnly = true;
                    return parser.ParseBBCode(BBCodeConfigurationContainer.Instance["default"],
                        defaultTagSetContext,
                        model.Article);
                default:
                    // Any format without a case here, including new enum members, throws instead
                    // of returning empty content.
                    throw new NotImplementedException("Articleformat is not implemented at the moment");
            }

        }

    }
}
