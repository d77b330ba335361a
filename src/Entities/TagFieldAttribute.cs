/*
 * Resolves a TagFieldIndex value to the matching static TagFields column, anew on each read of
 * Field; an index without a case yields null, and AllowMultiple lets one property name several tag
 * columns.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class TagFieldAttribute : EntityFieldReferenceAttribute
	{
		public TagFieldIndex FieldIndex { get; set; }

		public TagFieldAttribute(TagFieldIndex field)
		{
			FieldIndex = field;
		}

		public override iEntityField Field
		{
			get
			{
				switch (FieldIndex)
				{
					case TagFieldIndex.Id:
						return TagFields.Id;
					case TagFieldIndex.Tag:
						return TagFields.Tag;
					case TagFieldIndex.DateCreated:
						return TagFields.DateCreated;
					case TagFieldIndex.DateModified:
						return TagFields.DateModified;
					case TagFieldIndex.PkId:
						return TagFields.PkId;
					default:
						return null;
				}
			}
		}
	}
}
