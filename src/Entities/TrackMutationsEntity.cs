using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Linq;
using QuaraNo.Common;
using QuaraNo.Cms;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity class which represents the entity 'TrackMutations'. </summary>
	public  class TrackMutationsEntity : EntityBase
	{
		/// <summary> CTor</summary>
		public TrackMutationsEntity() : base(TrackMutationsFields.Table)
		{
		}
		
		/// <summary>The Id property of the Entity TrackMutations<br/><br/>  </summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."id".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, true, true</remarks>
		public uint Id
		{
			get { return GetValue<uint>(TrackMutationsFields.Id.Field); }
			set { this[TrackMutationsFields.Id.Field] = value; }
		}
		
		/// <summary>The FkSource property of the Entity TrackMutations<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."fk_source".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, false, false</remarks>
		public uint FkSource
		{
			// FkSource is required and indexed as ix_source.
			get { return GetValue<uint>(TrackMutationsFields.FkSource.Field); }
			set	{ this[TrackMutationsFields.FkSource.Field] = value; }
		}
		
		/// <summary>The FkMutation property of the Entity TrackMutations<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."fk_mutation".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, false, false</remarks>
		public uint FkMutation
		{
			// FkMutation is required and non-nullable, so it always reads as a uint.
			get { return GetValue<uint>(TrackMutationsFields.FkMutation.Field); }
			set	{ this[TrackMutationsFields.FkMutation.Field] = value; }
		}
		
		/// <summary>The FkAccount property of the Entity TrackMutations<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."fk_account".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<uint> FkAccount
		{
			// FkAccount is nullable; null means no account is recorded for this change.
			get { return GetValue<Nullable<uint>>(TrackMutationsFields.FkAccount.Field); }
			set	{ this[TrackMutationsFields.FkAccount.Field] = value; }
		}
		
		/// <summary>The Mutation property of the Entity TrackMutations<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."mutation".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<TypeOfMutation> Mutation
		{
			// Mutation holds the TypeOfMutation kind and may be null.
			get { return GetValue<Nullable<TypeOfMutation>>(TrackMutationsFields.Mutation.Field); }
			set	{ this[TrackMutationsFields.Mutation.Field] = value; }
		}
		
		/// <summary>The DateModified property of the Entity TrackMutations<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations"."date_modified".<br/>Table field type characteristics (type, precision, scale, length): DATETIME, 0, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<DateTime> DateModified
		{
			// DateModified is the column flagged as the last-modified index.
			get { return GetValue<Nullable<DateTime>>(TrackMutationsFields.DateModified.Field); }
			set	{ this[TrackMutationsFields.DateModified.Field] = value; }
		}
		
	}
}
