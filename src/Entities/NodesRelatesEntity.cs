/*
 * Models a parent-child link between two nodes as a row of NodesRelatesFields.Table, with both
 * ends held as nullable uint keys. Values are read by GetValue<T> and written through the base
 * indexer. Unlike the other node entities here, it has DateModified but no DateCreated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class NodesRelatesEntity : EntityBase
	{
		public NodesRelatesEntity() : base(NodesRelatesFields.Table) {}

		public uint Id
		{
			get { return GetValue<uint>(NodesRelatesFields.Id.Field); }
			set { this[NodesRelatesFields.Id.Field] = value; }
		}
		
		public uint? FkNodeParent
		{
			get { return GetValue<uint?>(NodesRelatesFields.FkNodeParent.Field); }
			set { this[NodesRelatesFields.FkNodeParent.Field] = value; }
		}
		
		public uint? FkNodeChild
		{
			get { return GetValue<uint?>(NodesRelatesFields.FkNodeChild.Field); }
			set { this[NodesRelatesFields.FkNodeChild.Field] = value; }
		}
		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(NodesRelatesFields.DateModified.Field); }
			set { this[NodesRelatesFields.DateModified.Field] = value; }
		}
		
	}
}
