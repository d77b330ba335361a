using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Models;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Nodes;

/// <summary>
/// Node file model.
/// </summary>
public class NodeFileModel : TemporaryFile
{
    /// <summary>
    /// (Id)
    /// </summary>
    [EntityProjector(true)]
    [MediaField(MediaFieldIndex.Id)]
    public virtual uint? Id { get; set; }

    /// <summary>
    /// (FkNode)
    /// </summary>
    [IgnoreDataMember]
    [MediaField(MediaFieldIndex.FkNode)]
    public virtual uint? FkNode { get; set; }

    /// <summary>
    /// (FkMimetype)
    /// </summary>
    [MediaField(MediaFieldIndex.FkMimetype)]
    public virtual uint? FkMimetype { get; set; }

    /// <summary>
    /// (Title)
    /// </summary>
    [MediaField(MediaFieldIndex.Title)]
    public virtual string Title { get; set; }

    /// <summary>
    /// (Description)
    /// </summary>
    [MediaField(MediaFieldIndex.Description)]
    public virtual string Description { get; set; }

    /// <summary>
    /// (URL)
    /// </summary>
    [MediaField(MediaFieldIndex.Url)]
    [UrlPrefix]
    [Display(Name = "Path")]
    public virtual string Url { get; set; }

    /// <summary>
    /// (Hidden)
    /// </summary>
    [MediaField(MediaFieldIndex.Hidden)]
    public virtual bool? Hidden { get; set; }

    /// <summary>
    /// (Failed)
    /// </summary>
    [MediaField(MediaFieldIndex.Failed)]
    public virtual int? Failed { get; set; }

    /// <summary>
    /// The gravity how the image should be manipulated and scaled.
    /// </summary>
    [MediaField(MediaFieldIndex.ThumbnailGravity)]
    public virtual ImageGravity? Gravity { get; set; }

    /// <summary>
    /// Get or sets the guid filename.
    /// </summary>
    [MediaField(MediaFieldIndex.Filename)]
    public virtual string Filename { get; set; }

    /// <summary>
    /// (Mimetype)
    /// </summary>
    [MimetypeField(MimetypeFieldIndex.Mimetype)]
    public virtual string Mimetype { get; set; }

    /// <summary>
    /// (Prio)
    /// </summary>
    [MediaField(MediaFieldIndex.Prio)]
    public virtual int? Prio { get; set; }

    /// <summary>
    /// Gets the url to how the icon (thumbnail) is presented.
    /// </summary>
    public virtual string UrlIcon { get; set; }

    /// <summary>
    /// Get the raw file.
    /// </summary>
    [IgnoreDataMember]
    public virtual FileInfo File { get; set; }

    /// <summary>
    /// Get the thumbnail (filename)
    /// </summary>
    public virtual string Thumbnail { get; set; }

    /// <summary>
    /// Get temporary file key for the file.
    /// This will be set as part of the temporary file on live file upload.
    /// It will work as the a key when the file is used in the future.
    /// </summary>
    public virtual string TempFileKey { get; set; }

    /// <summary>
    /// (FkDefaultMedia)
    /// </summary>
    [IgnoreDataMember]
    [JsonIgnore]
    [BindNever]
    [NodeField(NodeFieldIndex.FkDefaultMedia)]
    public virtual uint? FkDefaultMedia { get; set; }

    /// <summary>
    /// Default media value (backing field resolution)
    /// </summary>
    protected virtual bool? _IsDefaultMedia { get; set; }

    /// <summary>
    /// Gets and sets whether this file is the current DefaultMedia.
    /// </summary>
    public virtual bool? IsDefault
    {
        // An explicit value wins; otherwise the file is default only when its id matches the
        // node's default media, and false is never derived, only null.
        get => this._IsDefaultMedia ?? (FkDefaultMedia == Id ? true : (bool?)null);
        // Assigning null stores false, so after any set the getter no longer falls back to
        // comparing ids.
        set => this._IsDefaultMedia = value ?? false;
    }
}

/// <summary>
/// Extension methods for NodeFileModel.
/// </summary>
public static class NodeFileModelExtensions
{
    /// <summary>
    /// Creates a thumbnail for the model.
    /// </summary>
    /// <param name="mediaHelper"></param>
    /// <param name="model"></param>
    /// <param name="overrideFileType"></param>
    /// <param name="scaling"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static FileInfo Thumbnail(this MediaHelper mediaHelper, NodeFileModel model, QuaraNo.Common.Mimetypes.FileType overrideFileType, ThumbnailScaling scaling, int x, int y)
    {
        // A missing gravity falls back to the enum's default value.
        return mediaHelper.Thumbnail(model, overrideFileType, scaling, model.Gravity ?? default, x, y);
    }
    
    /// <summary>
    /// Creates a thumbnail for the model.
    /// </summary>
    /// <param name="mediaHelper"></param>
    /// <param name="model"></param>
    /// <param name="overrideFileType"></param>
    /// <param name="scaling"></param>
    /// <param name="gravity"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static FileInfo Thumbnail(this MediaHelper mediaHelper, NodeFileModel model, QuaraNo.Common.Mimetypes.FileType overrideFileType, ThumbnailScaling scaling, ImageGravity gravity, int x, int y)
    {
        if (model == null)
        {
            return null;
        }

        FileInfo file = model.File;
        QuaraNo.Common.Mimetypes.FileType fileType;
        // Returns null both for a file that was never set and for one that no longer exists on
        // disk.
        if (file is not { Exists: true })
        {
            return null;
        }

        // An explicit file type overrides the mimetype stored on the model.
        if (overrideFileType != null)
        {
            fileType = overrideFileType;
        }
        else if (model.FkMimetype.HasValue)
        {
            // Looked up in the cached mimetype list; an unknown id leaves the file type null
            // rather than failing.
            MimetypeEntity entity = mediaHelper.MimetypeHelper.MimetypeCache.Collection.FirstOrDefault(m => m.Id == model.FkMimetype.Value);
            fileType = entity.Exists() ? MimetypeHelper.Instance.FindMimetypeItem(entity.Mimetype) : null;
        }
        else
        {
            fileType = null;
        }

        // A null file type is passed through, leaving the choice to CreateThumbnail.
        return mediaHelper.CreateThumbnail(file, fileType, scaling, gravity, x, y);
    }
}
