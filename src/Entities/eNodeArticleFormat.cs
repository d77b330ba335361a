/*
 * Gives the format of a node's article text; Text is the default, two members carry display names,
 * and no member uses 4.
 */
using System.ComponentModel.DataAnnotations;
using QuaraNo.Common;

namespace QuaraNo.Cms.Entities;

public enum eNodeArticleFormat
{
    [EnumDefaultValue]
    Text = 0,
    Html = 1,
    BBCode = 2,
    [Display(Name = "BBCode extended")]
    BBCodeCms = 3,
    [Display(Name = "Partial view")]
    PartialView = 5,
    Markdown = 6,
}
