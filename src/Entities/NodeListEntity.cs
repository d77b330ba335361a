/*
 * Exposes one record of the table named by NodeListFields.Table as typed properties. Each getter
 * reads through GetValue with the column's field key, and each setter assigns through the base
 * indexer with that same key. The entity holds no state of its own beyond what EntityBase keeps,
 * so reads and writes go to that one store.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class NodeListEntity : EntityBase
    {
        /// <summary>
        /// Hands the table descriptor to the base before any property is used, so the field keys
        /// below are resolved against that table.
        /// </summary>
        public NodeListEntity() : base(NodeListFields.Table) { }

        /// <summary>
        /// Id is the only property here read as a non-nullable uint; every other column may be
        /// null.
        /// </summary>
        public uint Id
        {
            get => GetValue<uint>(NodeListFields.Id.Field);
            set => this[NodeListFields.Id.Field] = value;
        }

        public uint? FkNode
        {
            get => GetValue<uint?>(NodeListFields.FkNode.Field);
            set => this[NodeListFields.FkNode.Field] = value;
        }
        /// <summary>
        /// RSS for Node: All Children
        /// </summary>
        public bool? RssAllowSyndicate
        {
            get => GetValue<bool?>(NodeListFields.RssAllowSyndicate.Field);
            set => this[NodeListFields.RssAllowSyndicate.Field] = value;
        }
        /// <summary>
        /// RSS for Node: All Children
        /// </summary>
        public uint? RssMaxDays
        {
            // Being uint?, the day limit cannot be negative, and null can be assigned to leave it
            // unset.
            get => GetValue<uint?>(NodeListFields.RssMaxDays.Field);
            set => this[NodeListFields.RssMaxDays.Field] = value;
        }
        /// <summary>
        /// RSS for Node: All Children
        /// </summary>
        public uint? RssMaxRecords
        {
            get => GetValue<uint?>(NodeListFields.RssMaxRecords.Field);
            set => this[NodeListFields.RssMaxRecords.Field] = value;
        }
        public DateTime? DateCreated
        {
            get => GetValue<DateTime?>(NodeListFields.DateCreated.Field);
            set => this[NodeListFields.DateCreated.Field] = value;
        }
        public DateTime? DateModified
        {
            get => GetValue<DateTime?>(NodeListFields.DateModified.Field);
            set => this[NodeListFields.DateModified.Field] = value;
        }
    }
}
