/*
 * Holds the width and height of an image.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Media;

public class ImageSize
{
    public int Width { get; set; }
    public int Height { get; set; }

}
