/*
 * Lists field indexes for the media entity linked to MediaFields, numbered 1 to 16. Every
 * MediaFile property has a matching member here.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(MediaFields))]
public enum MediaFieldIndex
{
    Id = 1,
    FkDomain = 2,
    FkNode = 3,
    FkMimetype = 4,
    Filename = 5,
    Prio = 6,
    Title = 7,
    Description = 8,
    Url = 9,
    ThumbnailGravity = 10,
    Hidden = 11,
    DateCreated = 12,
    DateModified = 13,
    ImageWidth = 14,
    ImageHeight = 15,
    Failed = 16,
}
