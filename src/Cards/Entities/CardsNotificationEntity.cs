/*
 * Entity class for card notifications, with one property per column keyed by
 * CardsNotificationFields. Values are read through GetValue<T> and written through the EntityBase
 * indexer. Each row holds a card key and an account key. Five nullable DateTime columns follow:
 * created, read, declined, removed and modified. Any of them can be null.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    public class CardsNotificationEntity : EntityBase
    {
        /// <summary>
        /// The base receives CardsNotificationFields.Table, the same class whose members key every
        /// property below.
        /// </summary>
        public CardsNotificationEntity()
            : base(CardsNotificationFields.Table)
        {
        }

        public UInt32 Id
        {
            get { return GetValue<UInt32>(CardsNotificationFields.Id.Field); }
            set { this[CardsNotificationFields.Id.Field] = value; }
        }
        public UInt32? FkCmsCards
        {
            get { return GetValue<UInt32?>(CardsNotificationFields.FkCmsCards.Field); }
            set { this[CardsNotificationFields.FkCmsCards.Field] = value; }
        }
        public UInt32? FkCmsAccount
        {
            get { return GetValue<UInt32?>(CardsNotificationFields.FkCmsAccount.Field); }
            set { this[CardsNotificationFields.FkCmsAccount.Field] = value; }
        }
        public DateTime? DateCreated
        {
            get { return GetValue<DateTime?>(CardsNotificationFields.DateCreated.Field); }
            set { this[CardsNotificationFields.DateCreated.Field] = value; }
        }
        /// <summary>
        /// DateRead, DateDeclined and DateRemoved are independent columns. Nothing in this class
        /// stops more than one of them from being set at once.
        /// </summary>
        public DateTime? DateRead
        {
            get { return GetValue<DateTime?>(CardsNotificationFields.DateRead.Field); }
            set { this[CardsNotificationFields.DateRead.Field] = value; }
        }
        public DateTime? DateDeclined
        {
            get { return GetValue<DateTime?>(CardsNotificationFields.DateDeclined.Field); }
            set { this[CardsNotificationFields.DateDeclined.Field] = value; }
        }
        public DateTime? DateRemoved
        {
            get { return GetValue<DateTime?>(CardsNotificationFields.DateRemoved.Field); }
            set { this[CardsNotificationFields.DateRemoved.Field] = value; }
        }
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(CardsNotificationFields.DateModified.Field); }
            set { this[CardsNotificationFields.DateModified.Field] = value; }
        }
    }
}
