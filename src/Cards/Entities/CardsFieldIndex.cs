/*
 * Numbers the ten cards columns from 1, with Quantity and UpdateHash last as 9 and 10.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [EnumEntityFieldReference(typeof(CardsFields))]
    public enum CardsFieldIndex
    {
        Id = 1,
        FkCmsCardsDefinition = 2,
        FkRelatedItem = 3,
        Title = 4,
        Message = 5,
        ActionPath = 6,
        DateValidTill = 7,
        DateCreated = 8,
        Quantity = 9,
        UpdateHash = 10
    }
}
