/*
 * Numbers the eight notification columns from 1, with DateModified as 7 and DateRemoved as 8.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [EnumEntityFieldReference(typeof(CardsNotificationFields))]
    public enum CardsNotificationFieldIndex
    {
        Id = 1,
        FkCmsCards = 2,
        FkCmsAccount = 3,
        DateCreated = 4,
        DateRead = 5,
        DateDeclined = 6,
        DateModified = 7,
        DateRemoved = 8
    }
}
