/*
 * Lists field indexes for a media library entry, linked to MediaLibraryFields. Here the crop
 * setting is named Gravity.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(MediaLibraryFields))]
public enum MediaLibraryFieldIndex
{
    Id = 1,
    Filename = 2,
    FkMimetype = 3,
    Gravity = 4,
    ImageWidth = 5,
    ImageHeight = 6,
    DateCreated = 7,
    DateModified = 8,
    Description = 9,
}
