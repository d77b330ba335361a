/*
 * Describes a view record as a typed entity over NodeViewFields.Table, with each property read
 * through GetValue<T> and written through the base indexer under a NodeViewFields descriptor.
 * DataAnnotations attributes mark the required members and their length caps: 50 for Description,
 * 125 for both paths and 100 for ViewModelType. These limits take effect only where a validator
 * reads the attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class NodeViewEntity : EntityBase
	{
		public NodeViewEntity() : base(NodeViewFields.Table) {}

		public uint Id
		{
			get { return GetValue<uint>(NodeViewFields.Id.Field); }
			set { this[NodeViewFields.Id.Field] = value; }
		}
		
		/// <summary>
        /// Optional: If this View is linked to a specific Domain.
        /// </summary>
		public uint? FkDomain
		{
			get { return GetValue<uint?>(NodeViewFields.FkDomain.Field); }
			set { this[NodeViewFields.FkDomain.Field] = value; }
		}
		
		/// <summary>
        /// Unique ID for this View.
        /// </summary>
		public Guid? UID
		{
			get { return GetValue<Guid?>(NodeViewFields.Guid.Field); }
			// Stores the Guid as its default string form, 32 hex digits grouped 8-4-4-4-12 with
			// hyphens, or stores null when no value is given. The getter asks GetValue for a Guid?
			// over that stored text, so reading the value back depends on EntityBase converting
			// it. The column is reached through NodeViewFields.Guid rather than a field named UID.
			set { this[NodeViewFields.Guid.Field] = value.HasValue ? value.GetValueOrDefault().ToString() : null; }
		}
		
		[Required()]
		public eNodeViewType ViewType
		{
			get { return GetValue<eNodeViewType>(NodeViewFields.ViewType.Field); }
			set { this[NodeViewFields.ViewType.Field] = value; }
		}
		
		[MaxLength(50)]
		[Required()]
		public string Description
		{
			get { return GetValue<string>(NodeViewFields.Description.Field); }
			set { this[NodeViewFields.Description.Field] = value; }
		}
		
		[MaxLength(125)]
		[Required()]
		public string ViewPath
		{
			get { return GetValue<string>(NodeViewFields.ViewPath.Field); }
			set { this[NodeViewFields.ViewPath.Field] = value; }
		}
		
		[MaxLength(125)]
		public string EditorPath
		{
			get { return GetValue<string>(NodeViewFields.EditorPath.Field); }
			set { this[NodeViewFields.EditorPath.Field] = value; }
		}
		
		[MaxLength(100)]
		public string ViewModelType
		{
			get { return GetValue<string>(NodeViewFields.ViewModelType.Field); }
			set { this[NodeViewFields.ViewModelType.Field] = value; }
		}
		
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(NodeViewFields.DateCreated.Field); }
			set { this[NodeViewFields.DateCreated.Field] = value; }
		}
		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(NodeViewFields.DateModified.Field); }
			set { this[NodeViewFields.DateModified.Field] = value; }
		}
		
	}
}
