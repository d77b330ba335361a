using System.ComponentModel.DataAnnotations;
using QuaraNo.Common;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// Node kinds start at 1 and skip 2; CmsPage is marked as the default even though it is not 0, so
/// an unset field of 0 matches no member.
/// </summary>
public enum eNodeContentType
{
    /// <summary> Static node</summary> 
    [EnumDefaultValue]
    CmsPage = 1,
    /// <summary> A link to another url or sitenode</summary> 
    Link = 3,
    /// <summary> A list of articles</summary> 
    List = 4,
    /// <summary> A list of articles (more visible)</summary> 
    ListArticle = 5,
    /// <summary> A seperator</summary> 
    Seperator = 6,
    /// <summary> Static node without text</summary> 
    HtmlPage = 7,
    /// <summary> Partial node: a fragment of another node</summary> 
    Partial = 8,
    /// <summary> A profiler 'node'</summary> 
    Profiler = 9,
    /// <summary> Action 'node', a pointer to a controller action</summary> 
    Action = 10,
    /// <summary> Node is an alias of another node, if a node is created as the NodeReference type, it wil have a refenceid</summary> 
    NodeReference = 11,
    /// <summary> Redirect to another (external) url</summary> 
    Redirect = 12,
    /// <summary> Static node</summary> 
    Section = 13,
    /// <summary> An alternate version of the page (translation)</summary> 
    CmsPageAlternate = 14,
    /// <summary> A custom (controller + node) component</summary> 
    Component = 15,

}
