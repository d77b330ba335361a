/*
 * Holds the state of one markdown conversion: view and request objects for resolving URLs and
 * rendering partials, the node whose media links may name, and default image sizes. Media is a
 * cache that GetMedia fills on first use; callers of GetEntityHelper dispose the helper.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.MarkdownParser
{
    public class MarkdigHelperContext
    {
        public virtual IHtmlHelper? HtmlHelper { get; set; }
        public virtual CmsRequestContext? requestContext { get; set; }
        public virtual object? Model { get; set; }
        public virtual uint? fkNode { get; set; }
        public virtual List<MediaEntity>? Media { get; set; }
        public virtual int? DefaultImageWidth { get; set; }
        public virtual int? DefaultImageHeight { get; set; }

        public virtual EntityHelper GetEntityHelper()
        {
            return EntityHelper.Create();
        }
    }
}
