/*
 * Converts Markdown text to HTML with a fresh CmsMarkdown for each call. It enables MarkdownDeep's
 * Extra syntax and safe mode, and scopes media lookups to the given node.
 */
using System.IO;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.Resources;
using QuaraNo.Common;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Path = System.IO.Path;

namespace QuaraNo.Cms.Markdown;

public class MarkdownHelper
{
    public string Parse(CmsRequestContext requestHelper, string text, uint? fkNode)
    {
        CmsMarkdown markDown = new CmsMarkdown(requestHelper)
        {
            ExtraMode = true, SafeMode = true, FkNode = fkNode
        };
        return markDown.Transform(text);
    }
}
