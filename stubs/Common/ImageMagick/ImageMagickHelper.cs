// Stands in for the missing QuaraNo.Common library: image conversion in process with Magick.NET.
using Microsoft.Extensions.Configuration;
using QuaraNo.Common.Configuration;
using Microsoft.Extensions.Logging;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Common.ImageMagick;

/// <summary>Settings of the image conversion; Magick.NET needs none, so it only binds the configuration.</summary>
public class ImageMagickSettings : SettingsHelperBase
{
    public ImageMagickSettings(IConfiguration configuration) : base(configuration) { }
}

/// <summary>Resizes, crops and converts images with Magick.NET (first page/frame of multi-page sources).</summary>
public class ImageMagickHelper : ImageConversionHelper
{
    readonly ILogger<ImageMagickHelper> logger;
    public ImageMagickHelper(ImageMagickSettings settings, ILogger<ImageMagickHelper> logger) => this.logger = logger;

    public override bool ResizeImage(FileInfo source, FileType outputMimetype, ThumbnailScaling scaling, int? width, int? height, string background, FileInfo destination, ImageGravity gravity, ImageQuality? quality = null)
        => Convert(source, outputMimetype, destination, quality, image =>
        {
            uint w0 = image.Width, h0 = image.Height;
            uint w = width > 0 ? (uint)width : 0, h = height > 0 ? (uint)height : 0;
            if (scaling == ThumbnailScaling.None || (w == 0 && h == 0)) return;
            // one side missing: take it from the aspect ratio
            if (w == 0) w = Math.Max(1, (uint)Math.Round((double)w0 * h / h0));
            if (h == 0) h = Math.Max(1, (uint)Math.Round((double)h0 * w / w0));
            var g = gravity == ImageGravity.Undefined ? global::ImageMagick.Gravity.Center : (global::ImageMagick.Gravity)gravity;
            var fill = background != null ? new global::ImageMagick.MagickColor(background) : outputMimetype == Image.Jpg ? global::ImageMagick.MagickColors.White : global::ImageMagick.MagickColors.Transparent;
            switch (scaling)
            {
                case ThumbnailScaling.Fit:
                    image.Resize(w, h);
                    break;
                case ThumbnailScaling.FittingWidthHeight:
                    image.Resize(w, h);
                    image.Extent(w, h, global::ImageMagick.Gravity.Center, fill);
                    break;
                case ThumbnailScaling.IncreaseWidthToHeigth:
                    image.Resize(new global::ImageMagick.MagickGeometry(0, h));
                    image.Extent(w, h, g, fill);
                    break;
                default: // Crop, Outbound, CALCULATED_KEEPASPECT_USECROP: fill the area, cut the overflow at the gravity
                    image.Resize(new global::ImageMagick.MagickGeometry(w, h) { FillArea = true });
                    image.Crop(w, h, g);
                    break;
            }
            image.ResetPage();
        });

    public override bool CropArea(FileInfo source, FileType outputMimetype, FileInfo destination, CropSettings crop)
        => crop != null && Convert(source, outputMimetype, destination, null, image =>
        {
            if (crop.Rotate % 360 != 0) { image.BackgroundColor = global::ImageMagick.MagickColors.Transparent; image.Rotate(crop.Rotate); image.ResetPage(); }
            if (crop.ScaleX < 0) image.Flop();
            if (crop.ScaleY < 0) image.Flip();
            if (crop.Width >= 1 && crop.Height >= 1)
            {
                image.Crop(new global::ImageMagick.MagickGeometry((int)Math.Round(crop.X), (int)Math.Round(crop.Y), (uint)Math.Round(crop.Width), (uint)Math.Round(crop.Height)));
                image.ResetPage();
            }
        });

    /// <summary>Reads the first frame of source, applies work, writes destination in outputMimetype's format.</summary>
    protected virtual bool Convert(FileInfo source, FileType outputMimetype, FileInfo destination, ImageQuality? quality, Action<global::ImageMagick.MagickImage> work)
    {
        try
        {
            if (source == null || destination == null || !source.Exists) return false;
            using var image = new global::ImageMagick.MagickImage(source, new global::ImageMagick.MagickReadSettings { FrameIndex = 0, FrameCount = 1 });
            image.AutoOrient();
            work(image);
            var format = FormatOf(outputMimetype ?? Image.Jpg);
            if (format is global::ImageMagick.MagickFormat.Jpeg or global::ImageMagick.MagickFormat.WebP or global::ImageMagick.MagickFormat.Heic or global::ImageMagick.MagickFormat.Avif)
                image.Quality = (uint)(quality ?? ImageQuality.Quality60);
            if (format == global::ImageMagick.MagickFormat.Jpeg && image.HasAlpha)
            {
                image.BackgroundColor = global::ImageMagick.MagickColors.White;
                image.Alpha(global::ImageMagick.AlphaAction.Remove);
            }
            if (format == global::ImageMagick.MagickFormat.Ico && (image.Width > 256 || image.Height > 256)) image.Resize(256, 256);
            image.Strip();
            destination.Directory?.Create();
            image.Write(destination, format);
            destination.Refresh();
            return destination.Exists;
        }
        catch (Exception e) when (e is global::ImageMagick.MagickException or IOException or UnauthorizedAccessException or ArgumentException)
        {
            logger?.LogWarning(e, "Image conversion of {Source} to {Destination} failed", source?.FullName, destination?.FullName);
            return false;
        }
    }

    static global::ImageMagick.MagickFormat FormatOf(FileType type) => type.eMimeType switch
    {
        eMimeType.ImageJpeg => global::ImageMagick.MagickFormat.Jpeg,
        eMimeType.ImagePng => global::ImageMagick.MagickFormat.Png,
        eMimeType.ImageGif => global::ImageMagick.MagickFormat.Gif,
        eMimeType.ImageWebP => global::ImageMagick.MagickFormat.WebP,
        eMimeType.ImageHeic => global::ImageMagick.MagickFormat.Heic,
        eMimeType.ImageAvif => global::ImageMagick.MagickFormat.Avif,
        eMimeType.ImageIcon => global::ImageMagick.MagickFormat.Ico,
        eMimeType.ImageBmp => global::ImageMagick.MagickFormat.Bmp,
        eMimeType.ImageTiff => global::ImageMagick.MagickFormat.Tiff,
        eMimeType.ApplicationPdf => global::ImageMagick.MagickFormat.Pdf,
        _ => Enum.TryParse<global::ImageMagick.MagickFormat>(type.Extensions.FirstOrDefault(), true, out var f) ? f : global::ImageMagick.MagickFormat.Jpeg,
    };
}
