using Microsoft.AspNetCore.Http;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Collections.Generic;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Models;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Common;
namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node model, edit node
/// </summary>
public class NodeModel : NodeModelBase
{
    /// <summary>
    /// Label regex
    /// </summary>
    public const string LabelRegex = @"^[a-zA-Z0-9_-]*$";

    /// <summary>
    /// (Id)
    /// </summary>
    [EntityProjector(true)]
    [NodeField(NodeFieldIndex.Id)]
    public override uint? Id { get; set; }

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
    /// (Culture)
    /// </summary>
    [NodeField(NodeFieldIndex.Culture)]
    public AvailableCultures? Culture { get; set; }

    /// <summary>
    /// (FkAuthorizationAccess)
    /// </summary>
    [NodeField(NodeFieldIndex.FkAuthorizationAccess)]
    public uint? FkAuthorization { get; set; }

    /// <summary>
    /// (FkView)
    /// </summary>
    [NodeField(NodeFieldIndex.FkView)]
    public uint? FkView { get; set; }

    /// <summary>
    /// (DontAllowIndexing)
    /// </summary>
    [NodeField(NodeFieldIndex.DontAllowIndexing)]
    public bool? DontAllowIndexing { get; set; }

    /// <summary>
    /// (FkDefaultMedia)
    /// </summary>
    [IgnoreDataMember]
    [NodeField(NodeFieldIndex.FkDefaultMedia)]
    public uint? FkDefaultMedia { get; set; }

    /// <summary>
    /// (Label)
    /// </summary>
    [NodeField(NodeFieldIndex.Label)]
    [Display(Name = "Label")]
    [RegularExpression(LabelRegex, ErrorMessage = "Label can only contain characters, numbers, - and _")]
    public string Label { get; set; }

    /// <summary>
    /// (Classid)
    /// </summary>
    [NodeField(NodeFieldIndex.Classid)]
    [Display(Name = "Class ID")]
    public string ClassID { get; set; }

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
    /// (Icon)
    /// </summary>
    [NodeField(NodeFieldIndex.Icon)]
    public int? Icon { get; set; }

    /// <summary>
    /// (Url)
    /// </summary>
    [NodeField(NodeFieldIndex.Url)]
    [DataType("cmsurl")]
    public string Url { get; set; }

    /// <summary>
    /// (FkActionUrl) (Edit only) This has been replaced by node relations.
    /// </summary>
    [NodeField(NodeFieldIndex.FkActionUrl)]
    public uint? FkActionUrl { get; set; }

    /// <summary>
    /// (FkNodeReference) This is (Edit only) If action is *ShowNode
    /// </summary>
    [NodeField(NodeFieldIndex.FkNodeReference)]
    public uint? FkNode { get; set; }

    /// <summary>
    /// (Reference)
    /// </summary>
    [RequiresItems(0, 1)]
    public List<NodeReferenceModel> ReferenceNode { get; set; }

    /// <summary>
    /// (DateArticle)
    /// </summary>
    [NodeField(NodeFieldIndex.DateArticle)]
    public DateTime? DateArticle { get; set; }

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
    /// (RelativePathToView) - Not yet used.
    /// </summary>
    public string RelativePathToView { get; set; }

    /// <summary>
    /// (ContentType)
    /// </summary>
    [Required]
    [NodeField(NodeFieldIndex.ContentType)]
    [Display(Name = "Type")]
    public eNodeContentType? ContentType { get; set; }

    /// <summary>
    /// (ArticleFormat)
    /// </summary>
    [RequiredIf(nameof(ArticleFormatRequired), true)]
    [NodeField(NodeFieldIndex.ArticleFormat)]
    public eNodeArticleFormat? ArticleFormat { get; set; }

    /// <summary>
    /// (State)
    /// </summary>
    [RequiredIf(nameof(StateRequired), true)]
    [NodeField(NodeFieldIndex.State)]
    public eNodeState? State { get; set; }

    /// <summary>
    /// (HttpsRequired)
    /// </summary>
    [NodeField(NodeFieldIndex.HttpsRequired)]
    public bool? HttpsRequired { get; set; }

    /// <summary>
    /// Gets a list of tags.
    /// </summary>
    [TagField(TagFieldIndex.Tag)]
    public List<string> Tags { get; set; }

    /// <summary>
    /// Gets child items.
    /// </summary>
    public List<NodeModel> Children { get; set; }

    /// <summary>
    /// (Media)
    /// </summary>
    [EntityProjector]
    public List<NodeFileModel> Files { get; set; }

    /// <summary>
    /// (Profile)
    /// </summary>
    [EntityProjector]
    public List<NodeProfileModel> Profiles { get; set; }

    /// <summary>
    /// Get whether state is required.
    /// </summary>
    [IgnoreDataMember]
    public bool StateRequired => NodeModelCapabilities.State(this.ContentType);

    /// <summary>
    /// Get whether article format is required.
    /// </summary>
    [IgnoreDataMember]
    public bool ArticleFormatRequired => NodeModelCapabilities.ArticleFormat(this.ContentType);
}
