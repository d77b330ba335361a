/*
 * Maps one node-to-tag link row to typed properties after the constructor binds the instance to
 * NodeTagFields.Table. Each property reads through GetValue<T> and writes through the base
 * indexer, using descriptors from NodeTagFields. Both foreign keys are nullable, so a link row can
 * exist with either side unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class NodeTagEntity : EntityBase
	{
		public NodeTagEntity() : base(NodeTagFields.Table) {}

		public uint Id
		{
			get { return GetValue<uint>(NodeTagFields.Id.Field); }
			set { this[NodeTagFields.Id.Field] = value; }
		}
		
		public uint? FkNode
		{
			get { return GetValue<uint?>(NodeTagFields.FkNode.Field); }
			set { this[NodeTagFields.FkNode.Field] = value; }
		}
		
		public uint? FkTag
		{
			get { return GetValue<uint?>(NodeTagFields.FkTag.Field); }
			set { this[NodeTagFields.FkTag.Field] = value; }
		}
		
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(NodeTagFields.DateCreated.Field); }
			set { this[NodeTagFields.DateCreated.Field] = value; }
		}
		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(NodeTagFields.DateModified.Field); }
			set { this[NodeTagFields.DateModified.Field] = value; }
		}
		
	}
}
