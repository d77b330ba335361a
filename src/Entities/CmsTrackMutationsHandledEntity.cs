using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Linq;
using QuaraNo.Common;
using QuaraNo.Cms;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity class which represents the entity 'CmsTrackMutationsHandled'. </summary>
	public  class CmsTrackMutationsHandledEntity : EntityBase
	{
		/// <summary> CTor</summary>
		public CmsTrackMutationsHandledEntity() : base(CmsTrackMutationsHandledFields.Table)
		{
		}
		
		/// <summary>The Id property of the Entity CmsTrackMutationsHandled<br/><br/>  </summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations_handled"."id".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, true, true</remarks>
		public uint Id
		{
			get { return GetValue<uint>(CmsTrackMutationsHandledFields.Id.Field); }
			set { this[CmsTrackMutationsHandledFields.Id.Field] = value; }
		}
		
		/// <summary>The FkMutation property of the Entity CmsTrackMutationsHandled<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations_handled"."fk_mutation".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<uint> FkMutation
		{
			// FkMutation points to a TrackMutations row; it is nullable, so a record may exist
			// without one.
			get { return GetValue<Nullable<uint>>(CmsTrackMutationsHandledFields.FkMutation.Field); }
			set	{ this[CmsTrackMutationsHandledFields.FkMutation.Field] = value; }
		}
		
		/// <summary>The FkInstance property of the Entity CmsTrackMutationsHandled<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations_handled"."fk_instance".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<uint> FkInstance
		{
			// FkInstance records which instance handled the mutation; it is nullable and indexed
			// as ix_instance.
			get { return GetValue<Nullable<uint>>(CmsTrackMutationsHandledFields.FkInstance.Field); }
			set	{ this[CmsTrackMutationsHandledFields.FkInstance.Field] = value; }
		}
		
		/// <summary>The State property of the Entity CmsTrackMutationsHandled<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_track_mutations_handled"."state".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<MutationHandledState> State
		{
			// State is a nullable MutationHandledState, and null is a state of its own, separate
			// from every enum value.
			get { return GetValue<Nullable<MutationHandledState>>(CmsTrackMutationsHandledFields.State.Field); }
			set	{ this[CmsTrackMutationsHandledFields.State.Field] = value; }
		}
		
	}
}
