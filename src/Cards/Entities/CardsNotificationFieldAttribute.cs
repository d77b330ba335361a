/*
 * Property attribute that names one notification column by a CardsNotificationFieldIndex value and
 * resolves it to the CardsNotificationFields member on each read of Field. AllowMultiple lets one
 * property carry several references.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CardsNotificationFieldAttribute : EntityFieldReferenceAttribute
    {
        public CardsNotificationFieldIndex FieldIndex { get; set; }

        /// <summary>
        /// FieldIndex also has a public setter, so it can change after construction. Field follows
        /// its current value.
        /// </summary>
        public CardsNotificationFieldAttribute(CardsNotificationFieldIndex field)
        {
            this.FieldIndex = field;
        }

        public override iEntityField Field
        {
            get
            {
                // Each of the eight enum members has one case. Any other cast integer, such as 0
                // or 9, returns null.
                switch (this.FieldIndex)
                {
                    case CardsNotificationFieldIndex.Id:
                        return CardsNotificationFields.Id;
                    case CardsNotificationFieldIndex.FkCmsCards:
                        return CardsNotificationFields.FkCmsCards;
                    case CardsNotificationFieldIndex.FkCmsAccount:
                        return CardsNotificationFields.FkCmsAccount;
                    case CardsNotificationFieldIndex.DateCreated:
                        return CardsNotificationFields.DateCreated;
                    case CardsNotificationFieldIndex.DateRead:
                        return CardsNotificationFields.DateRead;
                    case CardsNotificationFieldIndex.DateDeclined:
                        return CardsNotificationFields.DateDeclined;
                    case CardsNotificationFieldIndex.DateModified:
                        return CardsNotificationFields.DateModified;
                    case CardsNotificationFieldIndex.DateRemoved:
                        return CardsNotificationFields.DateRemoved;
                }
                return null;
            }
        }
    }
}
