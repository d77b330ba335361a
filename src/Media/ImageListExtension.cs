/*
 * Maps the known image file types to mimetype entity ids, in the order of Image.List. It takes the
 * first entity for each mimetype and skips types that have no entity.
 */
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Media;

public static class ImageListExtension
{
    public static List<uint> ImageList(this List<MimetypeEntity> mimetypeEntities)
    {
        List<uint> imageIds = new List<uint>();
        foreach (FileType fileType in Image.List)
        {
            uint? id = mimetypeEntities.Where(m => m.Mimetype == fileType.Mimetype).Select(m => (uint?) m.Id)
                .FirstOrDefault();
            if (id != null)
                imageIds.Add(id.Value);
        }

        return imageIds;
    }
}
