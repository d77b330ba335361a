/*
 * Attribute that points a property at one TrackMutations field. The constructor stores a
 * TrackMutationsFieldIndex, and Field resolves it on each read to the matching static entry in
 * TrackMutationsFields. The case order differs from the entity's property order, but each of the
 * six indexes is mapped.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Attributes of Fields </summary>
	[System.AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class TrackMutationsFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary> Field Index </summary>
		public TrackMutationsFieldIndex FieldIndex { get; set; }

		/// <summary>Constructor</summary>
		public TrackMutationsFieldAttribute(TrackMutationsFieldIndex field) 
		{
			this.FieldIndex= field;
		}
	/// <summary>Gets the Field Object </summary>
	public override QuaraNo.Orm.Entities.iEntityField Field { get { 	switch (FieldIndex) 	{
				case TrackMutationsFieldIndex.Id:
					return TrackMutationsFields.Id;
				case TrackMutationsFieldIndex.FkSource:
					return TrackMutationsFields.FkSource;
				case TrackMutationsFieldIndex.FkMutation:
					return TrackMutationsFields.FkMutation;
				case TrackMutationsFieldIndex.Mutation:
					return TrackMutationsFields.Mutation;
				case TrackMutationsFieldIndex.DateModified:
					return TrackMutationsFields.DateModified;
				case TrackMutationsFieldIndex.FkAccount:
					return TrackMutationsFields.FkAccount;
			// Unmapped index values fall through to null.
			default:
					return null;
			}
			}
		}
	}
}
