/*
 * Property attribute that names one cards column by a CardsFieldIndex value and resolves it to the
 * CardsFields member on each read of Field. AllowMultiple lets one property carry several
 * references.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CardsFieldAttribute : EntityFieldReferenceAttribute
    {
        public CardsFieldIndex FieldIndex { get; set; }

        public CardsFieldAttribute(CardsFieldIndex field)
        {
            this.FieldIndex = field;
        }

        public override iEntityField Field
        {
            get
            {
                // The cases follow a different order from the enum, which does no harm because
                // each one matches by value. The ten cases cover the ten enum members, and any
                // other cast integer returns null.
                switch (this.FieldIndex)
                {
                    case CardsFieldIndex.Id:
                        return CardsFields.Id;
                    case CardsFieldIndex.FkCmsCardsDefinition:
                        return CardsFields.FkCmsCardsDefinition;
                    case CardsFieldIndex.FkRelatedItem:
                        return CardsFields.FkRelatedItem;
                    case CardsFieldIndex.Title:
                        return CardsFields.Title;
                    case CardsFieldIndex.Message:
                        return CardsFields.Message;
                    case CardsFieldIndex.ActionPath:
                        return CardsFields.ActionPath;
                    case CardsFieldIndex.DateValidTill:
                        return CardsFields.DateValidTill;
                    case CardsFieldIndex.DateCreated:
                        return CardsFields.DateCreated;
                    case CardsFieldIndex.Quantity:
                        return CardsFields.Quantity;
                    case CardsFieldIndex.UpdateHash:
                        return CardsFields.UpdateHash;
                }
                return null;
            }
        }
    }
}
