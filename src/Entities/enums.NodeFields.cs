/*
 * Lists field indexes for the node entity linked to NodeFields, numbered 1 to 31 without gaps.
 * Many members share a name with a SiteNode property, such as PkId, Url, Label, Title,
 * ContentType, State and Culture.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(NodeFields))]
public enum NodeFieldIndex
{
    Id = 1,
    PkId = 2,
    Prio = 3,
    FkView = 4,
    Label = 5,
    ContentType = 6,
    Url = 7,
    TitleMenu = 8,
    Title = 9,
    Description = 10,
    Article = 11,
    ArticleFormat = 12,
    DateCreated = 13,
    DateModified = 14,
    DateArticle = 15,
    State = 16,
    FkAccountOwner = 17,
    FkDefaultMedia = 18,
    PkLinked = 19,
    FkAuthorizationAccess = 20,
    DontAllowIndexing = 21,
    FkDomain = 22,
    Classid = 23,
    HttpsRequired = 24,
    FkActionUrl = 25,
    ArticleShort = 26,
    FkAccountEditor = 27,
    Icon = 28,
    FkNodeReference = 29,
    DateEnd = 30,
    Culture = 31,
}
