/*
 * Represents a redirect row over NodesRedirectFields.Table. Url and FkNode are read through
 * GetValue<T> and written through the base indexer, with the getter and setter of each keyed by
 * the same NodesRedirectFields descriptor. FkNode is nullable, so a redirect can hold a Url
 * without a linked node.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class NodesRedirectEntity : EntityBase
	{
		public NodesRedirectEntity() : base(NodesRedirectFields.Table) {}

		public uint Id
		{
			get { return GetValue<uint>(NodesRedirectFields.Id.Field); }
			set { this[NodesRedirectFields.Id.Field] = value; }
		}
		
		public string Url
		{
			get { return GetValue<string>(NodesRedirectFields.Url.Field); }
			set { this[NodesRedirectFields.Url.Field] = value; }
		}
		
		public uint? FkNode
		{
			get { return GetValue<uint?>(NodesRedirectFields.FkNode.Field); }
			set { this[NodesRedirectFields.FkNode.Field] = value; }
		}
		
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(NodesRedirectFields.DateCreated.Field); }
			set { this[NodesRedirectFields.DateCreated.Field] = value; }
		}
		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(NodesRedirectFields.DateModified.Field); }
			set { this[NodesRedirectFields.DateModified.Field] = value; }
		}
		
	}
}
