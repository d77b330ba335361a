/*
 * Binds an import request and requires the temporary uploaded file to be present.
 */
using System.ComponentModel.DataAnnotations;

namespace QuaraNo.Cms.Models
{
    public class ImportFileModel
    {
        [Required]
        public TemporaryUploadedFileModel File { get; set; }
    }
}
