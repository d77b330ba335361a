/*
 * Maps one row of the table named by ActivityStreamFields.Table onto typed properties. Each getter
 * calls GetValue with a column descriptor, and each setter writes through the base indexer under
 * that same descriptor. The class declares no fields of its own, so every value lives in whatever
 * EntityBase keeps for each column.
 */
using System;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Entities
{
	public class ActivityStreamEntity : EntityBase
	{
		#region Constructor
		/// <summary>
		/// Passing the table descriptor to the base constructor binds this entity to its columns,
		/// and every property below takes its key from that same ActivityStreamFields set.
		/// </summary>
		public ActivityStreamEntity() : base( ActivityStreamFields.Table ) { }
		#endregion


		#region Properties
		public uint Id { get => GetValue<uint>( ActivityStreamFields.Id.Field ); set => this[ActivityStreamFields.Id.Field] = value; }


		public uint FkActivity { get => GetValue<uint>( ActivityStreamFields.FkActivity.Field ); set => this[ActivityStreamFields.FkActivity.Field] = value; }


		public DateTime? DateCreated { get => GetValue<DateTime?>( ActivityStreamFields.DateCreated.Field ); set => this[ActivityStreamFields.DateCreated.Field] = value; }


		public DateTime? DateModified { get => GetValue<DateTime?>( ActivityStreamFields.DateModified.Field ); set => this[ActivityStreamFields.DateModified.Field] = value; }


		/// <summary>
		/// The property name is shorter than its column, FkReferencedProperty, so search for the
		/// field name when tracing this value.
		/// </summary>
		public uint? FkRefProp { get => GetValue<uint?>( ActivityStreamFields.FkReferencedProperty.Field ); set => this[ActivityStreamFields.FkReferencedProperty.Field] = value; }


		/// <summary>
		/// This property maps to the ObjectData column, not to a field named ObjData.
		/// </summary>
		public string ObjData { get => GetValue<string>( ActivityStreamFields.ObjectData.Field ); set => this[ActivityStreamFields.ObjectData.Field] = value; }


		public uint? FkAccount { get => GetValue<uint?>( ActivityStreamFields.FkAccount.Field ); set => this[ActivityStreamFields.FkAccount.Field] = value; }


		public uint? FkSession { get => GetValue<uint?>( ActivityStreamFields.FkSession.Field ); set => this[ActivityStreamFields.FkSession.Field] = value; }


		public int? Progress { get => GetValue<int?>( ActivityStreamFields.Progress.Field ); set => this[ActivityStreamFields.Progress.Field] = value; }
		#endregion
	}
}
