/*
 * Entity class for the card definitions table, with one property per column. Each getter reads
 * through GetValue<T>, and each setter writes through the EntityBase indexer. Both are keyed by
 * the .Field of the matching CardsDefinitionFields member, so values live in the base entity
 * rather than in fields of this class. Id is the only column read as a non-nullable value type.
 * Label is a string, and every other column uses a nullable type, so those columns can hold no
 * value.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    public class CardsDefinitionEntity : EntityBase
    {
        /// <summary>
        /// The base receives CardsDefinitionFields.Table, the same class whose members key every
        /// property below.
        /// </summary>
        public CardsDefinitionEntity()
            : base(CardsDefinitionFields.Table)
        {
        }

        public UInt32 Id
        {
            get { return GetValue<UInt32>(CardsDefinitionFields.Id.Field); }
            set { this[CardsDefinitionFields.Id.Field] = value; }
        }
        public String Label
        {
            get { return GetValue<String>(CardsDefinitionFields.Label.Field); }
            set { this[CardsDefinitionFields.Label.Field] = value; }
        }
        /// <summary>
        /// Relates is a nullable enum, and Item is 0. A missing value therefore stays null and is
        /// never the same as Item.
        /// </summary>
        public CardsDefinitionRelates? Relates
        {
            get { return GetValue<CardsDefinitionRelates?>(CardsDefinitionFields.Relates.Field); }
            set { this[CardsDefinitionFields.Relates.Field] = value; }
        }
        public UInt32? FkNotifyAccount
        {
            get { return GetValue<UInt32?>(CardsDefinitionFields.FkNotifyAccount.Field); }
            set { this[CardsDefinitionFields.FkNotifyAccount.Field] = value; }
        }
        public UInt32? FkNotifyAuthorization
        {
            get { return GetValue<UInt32?>(CardsDefinitionFields.FkNotifyAuthorization.Field); }
            set { this[CardsDefinitionFields.FkNotifyAuthorization.Field] = value; }
        }
        public UInt32? FkNotifyMsgThread
        {
            get { return GetValue<UInt32?>(CardsDefinitionFields.FkNotifyMsgThread.Field); }
            set { this[CardsDefinitionFields.FkNotifyMsgThread.Field] = value; }
        }
        /// <summary>
        /// DateLast, DateCreated and DateModified are plain stored values. Nothing in this class
        /// sets or updates them.
        /// </summary>
        public DateTime? DateLast
        {
            get { return GetValue<DateTime?>(CardsDefinitionFields.DateLast.Field); }
            set { this[CardsDefinitionFields.DateLast.Field] = value; }
        }
        public DateTime? DateCreated
        {
            get { return GetValue<DateTime?>(CardsDefinitionFields.DateCreated.Field); }
            set { this[CardsDefinitionFields.DateCreated.Field] = value; }
        }
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(CardsDefinitionFields.DateModified.Field); }
            set { this[CardsDefinitionFields.DateModified.Field] = value; }
        }
    }
}
