using System;
using System.Collections.Generic;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node model properties that are normally used in master.
/// </summary>
public class ArticleModel
{
    /// <summary>
    /// (Id)
    /// </summary>
    [EntityProjector(true)]
    [NodeField(NodeFieldIndex.Id)]
    public uint Id { get; set; }

    /// <summary>
    /// (PkId)
    /// </summary>
    [NodeField(NodeFieldIndex.PkId)]
    public uint? PkId { get; set; }

    /// <summary>
    /// (Prio)
    /// </summary>
    [NodeField(NodeFieldIndex.Prio)]
    public uint? Prio { get; set; }

    /// <summary>
    /// (FkView)
    /// </summary>
    [NodeField(NodeFieldIndex.FkView)]
    public uint? FkView { get; set; }
    /// <summary>
    /// (Label)
    /// </summary>
    [NodeField(NodeFieldIndex.Label)]
    public string Label { get; set; }

    /// <summary>
    /// (ContentType)
    /// </summary>
    [NodeField(NodeFieldIndex.ContentType)]
    public eNodeContentType? ContentType { get; set; }

    /// <summary>
    /// (Url)
    /// </summary>
    [NodeField(NodeFieldIndex.Url)]
    public string Url { get; set; }

    /// <summary>
    /// (Titlemenu)
    /// </summary>
    [NodeField(NodeFieldIndex.TitleMenu)]
    public string TitleMenu { get; set; }

    /// <summary>
    /// (Title)
    /// </summary>
    [NodeField(NodeFieldIndex.Title)]
    public string Title { get; set; }

    /// <summary>
    /// (Description)
    /// </summary>
    [NodeField(NodeFieldIndex.Description)]
    public string Description { get; set; }

    /// <summary>
    /// (Article)
    /// </summary>
    [NodeField(NodeFieldIndex.Article)]
    public string Article { get; set; }

    /// <summary>
    /// (ArticleShort)
    /// </summary>
    [NodeField(NodeFieldIndex.ArticleShort)]
    public string ArticleShort { get; set; }

    /// <summary>
    /// (ArticleFormat)
    /// </summary>
    [NodeField(NodeFieldIndex.ArticleFormat)]
    public eNodeArticleFormat? ArticleFormat { get; set; }

    /// <summary>
    /// (DateCreated)
    /// </summary>
    [NodeField(NodeFieldIndex.DateCreated)]
    public DateTime? DateCreated { get; set; }

    /// <summary>
    /// (DateModified)
    /// </summary>
    [NodeField(NodeFieldIndex.DateModified)]
    public DateTime? DateModified { get; set; }

    /// <summary>
    /// (DateArticle)
    /// </summary>
    [NodeField(NodeFieldIndex.DateArticle)]
    public DateTime? DateArticle { get; set; }

    /// <summary>
    /// (DateEnd)
    /// </summary>
    [NodeField(NodeFieldIndex.DateEnd)]
    public DateTime? DateEnd { get; set; }

    /// <summary>
    /// (State)
    /// </summary>
    [NodeField(NodeFieldIndex.State)]
    public eNodeState? State { get; set; }

    /// <summary>
    /// (FkAccountOwner)
    /// </summary>
    [NodeField(NodeFieldIndex.FkAccountOwner)]
    public uint? FkAccountOwner { get; set; }

    /// <summary>
    /// (FkDefaultMedia)
    /// </summary>
    [NodeField(NodeFieldIndex.FkDefaultMedia)]
    public uint? FkDefaultMedia { get; set; }

    /// <summary>
    /// (PkLinked)
    /// </summary>
    [NodeField(NodeFieldIndex.PkLinked)]
    public uint? PkLinked { get; set; }

    /// <summary>
    /// (FkAuthorizationAccess)
    /// </summary>
    [NodeField(NodeFieldIndex.FkAuthorizationAccess)]
    public uint? FkAuthorizationAccess { get; set; }

    /// <summary>
    /// Gets whether a default media is set for the node.
    /// If so it will be loaded with this query.
    /// </summary>
    public MediaEntity DefaultMedia { get; set; }

    /// <summary>
    /// Gets a list of tags.
    /// </summary>
    [TagField(TagFieldIndex.Tag)]
    public List<string> Tags { get; set; }
}
