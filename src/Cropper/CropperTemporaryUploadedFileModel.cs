/*
 * Extends the temporary upload model with the crop settings chosen in the cropper.
 */
using QuaraNo.Common.Imaging;

namespace QuaraNo.Cms.Cropper
{
    public class CropperTemporaryUploadedFileModel : TemporaryUploadedFileModel
    {
        public CropSettings Cropper { get; set; }
    }
}
