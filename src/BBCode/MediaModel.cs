/*
 * Adds to MediaFile plain settable properties for an item's identifier, file name, image
 * dimensions, thumbnail gravity, title and description, plus several nullable values. It holds
 * data only and has no behaviour of its own.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Imaging;

namespace QuaraNo.Cms.BBCode
{
  public class MediaModel : MediaFile
  {
    #region Constructors

    public MediaModel()
        : base()
    {
    }

    #endregion

    #region Accessors

    public uint Id { get; set; }

    public uint? FkMimetype { get; set; }

    public string Filename { get; set; }

    public int? ImageWidth { get; set; }

    public int? ImageHeight { get; set; }

    public ImageGravity? ThumbnailGravity { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public int? Failed { get; set; }

    public bool? Hidden { get; set; }

    #endregion
  }
}
