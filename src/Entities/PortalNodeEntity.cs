/*
 * Wraps one portal node record over EntityBase with typed properties. Every getter reads through
 * GetValue and every setter writes through the indexer, each with a field key taken from a fields
 * descriptor. Values stay in the base store and are not cached here, so a setter's write is what
 * the next read of the same key returns.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class PortalNodeEntity : EntityBase
    {
        /// <summary>
        /// Passes PortalNodeFields.Table to the base so the entity is tied to that table from
        /// construction.
        /// </summary>
        public PortalNodeEntity() : base(PortalNodeFields.Table) { }

        public uint Id
        {
            get => GetValue<uint>(PortalNodeFields.Id.Field);
            set => this[PortalNodeFields.Id.Field] = value;
        }
        public uint? FkNode
        {
            get => GetValue<uint?>(PortalNodeFields.FkNode.Field);
            set => this[PortalNodeFields.FkNode.Field] = value;
        }
        /// <summary>
        /// Nullable, so a portal node can be stored without an authorization link.
        /// </summary>
        public uint? FkAuthorization
        {
            get => GetValue<uint?>(PortalNodeFields.FkAuthorization.Field);
            set => this[PortalNodeFields.FkAuthorization.Field] = value;
        }
        public string Name
        {
            get => GetValue<string>(PortalNodeFields.Name.Field);
            set => this[PortalNodeFields.Name.Field] = value;
        }
        /// <summary>
        /// Prio is uint?, so a priority can be zero or higher, or left unset as null.
        /// </summary>
        public uint? Prio
        {
            get => GetValue<uint?>(PortalNodeFields.Prio.Field);
            set => this[PortalNodeFields.Prio.Field] = value;
        }
        /// <summary>
        /// The column is read and written as the nullable eNodeContentType enum, so null is a valid
        /// stored value alongside the enum members.
        /// </summary>
        public eNodeContentType? ContentType
        {
            get => GetValue<eNodeContentType?>(PortalNodeFields.ContentType.Field);
            set => this[PortalNodeFields.ContentType.Field] = value;
        }

        public DateTime? DateCreated
        {
            get => GetValue<DateTime?>(NodeFields.DateCreated.Field);
            set => this[NodeFields.DateCreated.Field] = value;
        }

        public DateTime? DateModified
        {
            get => GetValue<DateTime?>(NodeFields.DateModified.Field);
            set => this[NodeFields.DateModified.Field] = value;
        }
    }
}
