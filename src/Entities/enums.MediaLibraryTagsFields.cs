/*
 * Lists field indexes linking a media library entry to a tag, numbered from 1.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(MediaLibraryTagsFields))]
public enum MediaLibraryTagsFieldIndex
{
    Id = 1,
    FkMediaLibrary = 2,
    FkTag = 3,
}
