/*
 * Holds one node profile row as a typed entity. Each property reads its column through GetValue<T>
 * and writes it through the base indexer, and both use the same NodeProfileFields descriptor, so a
 * property's getter and setter always address one column. The constructor hands
 * NodeProfileFields.Table to the base class before any property is used. Only Id and FkNode are
 * non-nullable; all the other links, flags and timestamps are nullable, so their types can carry
 * null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	public class NodeProfileEntity : EntityBase
	{
		/// <summary>
		/// Passing the table descriptor to the base constructor binds this entity to its table; the
		/// accessors below rely on field descriptors from the same NodeProfileFields class.
		/// </summary>
		public NodeProfileEntity() : base(NodeProfileFields.Table) {}

		/// <summary>
		/// Non-nullable key; what GetValue&lt;uint&gt; returns when the column holds no value is
		/// decided by EntityBase.
		/// </summary>
		public uint Id
		{
			get { return GetValue<uint>(NodeProfileFields.Id.Field); }
			set { this[NodeProfileFields.Id.Field] = value; }
		}
		
		public uint FkNode
		{
			get { return GetValue<uint>(NodeProfileFields.FkNode.Field); }
			set { this[NodeProfileFields.FkNode.Field] = value; }
		}
		
		public string Description
		{
			get { return GetValue<string>(NodeProfileFields.Description.Field); }
			set { this[NodeProfileFields.Description.Field] = value; }
		}
		
		/// <summary>
		/// FkDomain through FkAuthorizationAccess are all uint?, so a profile may leave any of
		/// these links null.
		/// </summary>
		public uint? FkDomain
		{
			get { return GetValue<uint?>(NodeProfileFields.FkDomain.Field); }
			set { this[NodeProfileFields.FkDomain.Field] = value; }
		}
		
		public uint? FkDomainDns
		{
			get { return GetValue<uint?>(NodeProfileFields.FkDomainDns.Field); }
			set { this[NodeProfileFields.FkDomainDns.Field] = value; }
		}
		
		public uint? FkCulture
		{
			get { return GetValue<uint?>(NodeProfileFields.FkCulture.Field); }
			set { this[NodeProfileFields.FkCulture.Field] = value; }
		}
		
		public uint? FkLayout
		{
			get { return GetValue<uint?>(NodeProfileFields.FkLayout.Field); }
			set { this[NodeProfileFields.FkLayout.Field] = value; }
		}
		
		public uint? FkView
		{
			get { return GetValue<uint?>(NodeProfileFields.FkView.Field); }
			set { this[NodeProfileFields.FkView.Field] = value; }
		}
		
		public uint? FkAuthorizationAccess
		{
			get { return GetValue<uint?>(NodeProfileFields.FkAuthorizationAccess.Field); }
			set { this[NodeProfileFields.FkAuthorizationAccess.Field] = value; }
		}
		
		/// <summary>
		/// These flags have three states, so null is a value of its own beside true and false, and
		/// each caller must decide how to treat an unset flag.
		/// </summary>
		public bool? HttpsRequired
		{
			get { return GetValue<bool?>(NodeProfileFields.HttpsRequired.Field); }
			set { this[NodeProfileFields.HttpsRequired.Field] = value; }
		}
		
		public bool? AccountRequired
		{
			get { return GetValue<bool?>(NodeProfileFields.AccountRequired.Field); }
			set { this[NodeProfileFields.AccountRequired.Field] = value; }
		}
		
		public bool? ForceSession
		{
			get { return GetValue<bool?>(NodeProfileFields.ForceSession.Field); }
			set { this[NodeProfileFields.ForceSession.Field] = value; }
		}
		
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(NodeProfileFields.DateCreated.Field); }
			set { this[NodeProfileFields.DateCreated.Field] = value; }
		}
		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(NodeProfileFields.DateModified.Field); }
			set { this[NodeProfileFields.DateModified.Field] = value; }
		}
		
	}
}
