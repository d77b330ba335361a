/*
 * Attribute that binds a property to one DomainErrorViews field. The constructor stores a
 * DomainErrorViewsFieldIndex, and the Field getter maps that index to the matching static field
 * object from DomainErrorViewsFields on each read. AllowMultiple lets one property carry several
 * such attributes.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Attributes of Fields </summary>
	[System.AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DomainErrorViewsFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary> Field Index </summary>
		public DomainErrorViewsFieldIndex FieldIndex { get; set; }

		/// <summary>Constructor</summary>
		public DomainErrorViewsFieldAttribute(DomainErrorViewsFieldIndex field) 
		{
			this.FieldIndex= field;
		}
	/// <summary>Gets the Field Object </summary>
	public override QuaraNo.Orm.Entities.iEntityField Field { get { 	switch (FieldIndex) 	{
				case DomainErrorViewsFieldIndex.Id:
					return DomainErrorViewsFields.Id;
				case DomainErrorViewsFieldIndex.FkDomain:
					return DomainErrorViewsFields.FkDomain;
				case DomainErrorViewsFieldIndex.StatusCode:
					return DomainErrorViewsFields.StatusCode;
				case DomainErrorViewsFieldIndex.FkNodeLayout:
					return DomainErrorViewsFields.FkNodeLayout;
				case DomainErrorViewsFieldIndex.FkNodeView:
					return DomainErrorViewsFields.FkNodeView;
				case DomainErrorViewsFieldIndex.DateModified:
					return DomainErrorViewsFields.DateModified;
			// An index with no case, such as a value cast from an unlisted integer, yields null
			// rather than throwing.
			default:
					return null;
			}
			}
		}
	}
}
