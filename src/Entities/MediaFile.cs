/*
 * Read-only view of a stored media file's name, mimetype link, image size, thumbnail gravity,
 * texts and flags; only Id can be set.
 */
using QuaraNo.Common.Imaging;

namespace QuaraNo.Cms.Entities;

public interface MediaFile
{
    uint Id { get; set; }
    uint? FkMimetype { get; }
    string Filename { get; }
    int? ImageWidth { get; }
    int? ImageHeight { get; }
    ImageGravity? ThumbnailGravity { get; }
    string Title { get; }
    string Description { get; }
    int? Failed { get; }
    bool? Hidden { get; }
}
