/*
 * Holds gallery display settings: an element id and CSS class, an optional column count, and
 * separate size and scaling settings for the preview and the full image. AllowedTypes lists the
 * image MIME types a gallery accepts.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using BBCodeDefinition = QuaraNo.Cms.BBCode.DefaultTagSet;

namespace QuaraNo.Cms.BBCode
{
    public class GalleryModel
    {
        /// <summary>
        /// This list is static and mutable, so any change to it is seen by every user of
        /// GalleryModel.
        /// </summary>
        public static List<eMimeType> AllowedTypes = new List<eMimeType>()
        {
            eMimeType.ImageGif, eMimeType.ImagePng, eMimeType.ImageHeic, eMimeType.ImageJpeg, eMimeType.ImageWebP,
        };

        public string Id { get; set; }
        public string Class { get; set; }
        public uint? Columns { get; set; }

        public GalleryImageModel Preview { get; set; }
        public GalleryImageModel Image { get; set; }

        public class GalleryImageModel
        {
            public int? Width { get; set; }
            public int? Height { get; set; }
            /// <summary>
            /// Defaults to Fit, while Width and Height start as null.
            /// </summary>
            public ThumbnailScaling? Scaling { get; set; } = ThumbnailScaling.Fit;
        }
    }
}
