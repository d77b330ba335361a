/*
 * Property attribute that maps a CultureFieldIndex to the matching static descriptor on
 * CultureFields when Field is read.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[AttributeUsage(AttributeTargets.Property)]
public class CultureFieldAttribute : EntityFieldReferenceAttribute
{
	public CultureFieldIndex FieldIndex { get; set; }
	public CultureFieldAttribute(CultureFieldIndex field)
	{
		this.FieldIndex = field;
	}

	public override iEntityField? Field
	{
		get
		{
			// Each read switches on FieldIndex again, and an index with no case here returns null.
			switch (this.FieldIndex)
			{
				case CultureFieldIndex.Id: return Entities.CultureFields.Id;
				case CultureFieldIndex.Culture: return Entities.CultureFields.Culture;
				case CultureFieldIndex.Language: return Entities.CultureFields.Language;
				case CultureFieldIndex.LanguageCode: return Entities.CultureFields.LanguageCode;
				case CultureFieldIndex.ModifiedOn: return Entities.CultureFields.ModifiedOn;
				default: return null;
			}
		}
	}
}
