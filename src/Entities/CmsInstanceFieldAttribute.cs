/*
 * Lets a property be tagged with a CmsInstanceFieldIndex, and resolves that index through the
 * overridden Field getter to the matching static descriptor on CmsInstanceFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[AttributeUsage(AttributeTargets.Property)]
public class CmsInstanceFieldAttribute : EntityFieldReferenceAttribute
{
	/// <summary>
	/// Set by the constructor and public to write, so changing it later changes what Field returns.
	/// </summary>
	public CmsInstanceFieldIndex FieldIndex { get; set; }
	public CmsInstanceFieldAttribute(CmsInstanceFieldIndex field)
	{
		this.FieldIndex = field;
	}

	public override iEntityField? Field
	{
		get
		{
			// Any index with no case here returns null rather than throwing, including an
			// undefined value cast from an integer.
			switch (this.FieldIndex)
			{
				case CmsInstanceFieldIndex.Id: return Entities.CmsInstanceFields.Id;
				case CmsInstanceFieldIndex.Instance: return Entities.CmsInstanceFields.Instance;
				case CmsInstanceFieldIndex.Hostname: return Entities.CmsInstanceFields.Hostname;
				case CmsInstanceFieldIndex.DateStartup: return Entities.CmsInstanceFields.DateStartup;
				case CmsInstanceFieldIndex.DateCreated: return Entities.CmsInstanceFields.DateCreated;
				case CmsInstanceFieldIndex.DateModified: return Entities.CmsInstanceFields.DateModified;
				case CmsInstanceFieldIndex.FkMutationStartup: return Entities.CmsInstanceFields.FkMutationStartup;
				default: return null;
			}
		}
	}
}
