/*
 * Typed row wrapper for the campaign table. Each property reads its column with GetValue and
 * writes it through the base indexer, keyed by a CampaignFields descriptor; Id is the only
 * non-nullable property.
 */
using System;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Entities
{
	public class CampaignEntity : EntityBase
	{
		#region Constructor
		public CampaignEntity() : base( CampaignFields.Table ) { }
		#endregion


		#region Properties
		public uint Id { get => GetValue<uint>( CampaignFields.Id.Field ); set => this[CampaignFields.Id.Field] = value; }


		public string Label { get => GetValue<string>( CampaignFields.Label.Field ); set => this[CampaignFields.Label.Field] = value; }


		public uint? FkNode { get => GetValue<uint?>( CampaignFields.FkNode.Field ); set => this[CampaignFields.FkNode.Field] = value; }


		/// <summary>
		/// Inactive is a nullable bool, so it has three states, and callers must treat null
		/// separately from false.
		/// </summary>
		public bool? Inactive { get => GetValue<bool?>( CampaignFields.Inactive.Field ); set => this[CampaignFields.Inactive.Field] = value; }


		/// <summary>
		/// StartsOn and EndsOn are independent nullable columns; nothing here checks that one comes
		/// before the other.
		/// </summary>
		public DateTime? StartsOn { get => GetValue<DateTime?>( CampaignFields.StartsOn.Field ); set => this[CampaignFields.StartsOn.Field] = value; }


		public DateTime? EndsOn { get => GetValue<DateTime?>( CampaignFields.EndsOn.Field ); set => this[CampaignFields.EndsOn.Field] = value; }


		public uint? Prio { get => GetValue<uint?>( CampaignFields.Prio.Field ); set => this[CampaignFields.Prio.Field] = value; }


		/// <summary>
		/// The audit columns here are CreatedOn and ModifiedOn, not DateCreated and DateModified as
		/// on the other entities.
		/// </summary>
		public DateTime? CreatedOn { get => GetValue<DateTime?>( CampaignFields.CreatedOn.Field ); set => this[CampaignFields.CreatedOn.Field] = value; }


		public DateTime? ModifiedOn { get => GetValue<DateTime?>( CampaignFields.ModifiedOn.Field ); set => this[CampaignFields.ModifiedOn.Field] = value; }
		#endregion
	}
}
