/*
 * Lists field indexes for the ISO 3166 country entity, numbered from 1. The attribute links them
 * to Iso3166Fields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(Iso3166Fields))]
public enum Iso3166FieldIndex
{
    Id = 1,
    Label = 2,
    Cc2 = 3,
    Cc3 = 4,
    Number = 5,
    FkDefaultCulture = 6,
    DateStart = 7,
    DateEnd = 8,
    NL = 9,
    En = 10,
    DateModified = 11,
    Latitude = 12,
    Longitude = 13,
    De = 14,
}
