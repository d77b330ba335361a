/*
 * Entity class for the cards table, with one property per column keyed by a CardsFields member.
 * Getters read through GetValue<T>, and setters write through the EntityBase indexer. Id is the
 * only column read as a non-nullable value type. The key and date columns are nullable, and the
 * text columns are strings, so any of them can be empty.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    public class CardsEntity : EntityBase
    {
        /// <summary>
        /// The base receives CardsFields.Table, the same class whose members key every property
        /// below.
        /// </summary>
        public CardsEntity()
            : base(CardsFields.Table)
        {
        }

        public UInt32 Id
        {
            get { return GetValue<UInt32>(CardsFields.Id.Field); }
            set { this[CardsFields.Id.Field] = value; }
        }
        public UInt32? FkCmsCardsDefinition
        {
            get { return GetValue<UInt32?>(CardsFields.FkCmsCardsDefinition.Field); }
            set { this[CardsFields.FkCmsCardsDefinition.Field] = value; }
        }
        public UInt32? FkRelatedItem
        {
            get { return GetValue<UInt32?>(CardsFields.FkRelatedItem.Field); }
            set { this[CardsFields.FkRelatedItem.Field] = value; }
        }
        public String Title
        {
            get { return GetValue<String>(CardsFields.Title.Field); }
            set { this[CardsFields.Title.Field] = value; }
        }
        public String Message
        {
            get { return GetValue<String>(CardsFields.Message.Field); }
            set { this[CardsFields.Message.Field] = value; }
        }
        /// <summary>
        /// Quantity is a signed Int32, unlike the unsigned key columns, so it can hold negative
        /// values.
        /// </summary>
        public Int32? Quantity
        {
            get { return GetValue<Int32?>(CardsFields.Quantity.Field); }
            set { this[CardsFields.Quantity.Field] = value; }
        }
        /// <summary>
        /// UpdateHash and ActionPath are stored like any other column. Nothing in this class
        /// computes or checks them.
        /// </summary>
        public String UpdateHash
        {
            get { return GetValue<String>(CardsFields.UpdateHash.Field); }
            set { this[CardsFields.UpdateHash.Field] = value; }
        }
        public String ActionPath
        {
            get { return GetValue<String>(CardsFields.ActionPath.Field); }
            set { this[CardsFields.ActionPath.Field] = value; }
        }
        public DateTime? DateValidTill
        {
            get { return GetValue<DateTime?>(CardsFields.DateValidTill.Field); }
            set { this[CardsFields.DateValidTill.Field] = value; }
        }
        public DateTime? DateCreated
        {
            get { return GetValue<DateTime?>(CardsFields.DateCreated.Field); }
            set { this[CardsFields.DateCreated.Field] = value; }
        }
    }
}
