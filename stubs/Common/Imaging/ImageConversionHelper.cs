// Stands in for the missing QuaraNo.Common library: image scaling options and the image conversion contract.
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Common.Imaging;

/// <summary>How a thumbnail fits width×height; the numbers are part of cached thumbnail folder names.</summary>
public enum ThumbnailScaling
{
    /// <summary>No resize, only conversion.</summary>
    None = 0,
    /// <summary>Fit inside width×height keeping the aspect ratio.</summary>
    Fit = 1,
    /// <summary>Fill width×height, then crop the overflow at the gravity.</summary>
    Crop = 2,
    /// <summary>As Crop.</summary>
    Outbound = 3,
    /// <summary>Fit inside width×height, then pad to exactly width×height (centered).</summary>
    FittingWidthHeight = 4,
    /// <summary>Scale to the height, then pad or crop the width to width.</summary>
    IncreaseWidthToHeigth = 5,
    /// <summary>Keep the aspect ratio and crop to width×height (as Crop).</summary>
    CALCULATED_KEEPASPECT_USECROP = 6,
}

/// <summary>Anchor of a crop; numbered as Magick.NET's Gravity. Undefined (default) = no gravity.</summary>
public enum ImageGravity { Undefined = 0, Northwest = 1, North = 2, Northeast = 3, West = 4, Center = 5, East = 6, Southwest = 7, South = 8, Southeast = 9 }

public enum ImageQuality { Quality60 = 60 }

/// <summary>Crop data posted by the client cropper (cropper.js getData()): area in source pixels after rotation and flips.</summary>
public class CropSettings
{
    public double X { get; set; }
    public double Y { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public double Rotate { get; set; }
    public double ScaleX { get; set; } = 1;
    public double ScaleY { get; set; } = 1;
}

public abstract class ImageConversionHelper
{
    /// <summary>Writes source resized into destination as outputMimetype; background = colour for padding (null = transparent/white). Returns success.</summary>
    public abstract bool ResizeImage(FileInfo source, FileType outputMimetype, ThumbnailScaling scaling, int? width, int? height, string background, FileInfo destination, ImageGravity gravity, ImageQuality? quality = null);

    /// <summary>Writes the area of source chosen in the cropper into destination as outputMimetype. Returns success.</summary>
    public abstract bool CropArea(FileInfo source, FileType outputMimetype, FileInfo destination, CropSettings crop);
}
