/*
 * Maps a LogCategoryFieldIndex to its LogCategoryFields descriptor when Field is read, and an
 * index with no case yields null.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// AllowMultiple lets a single property carry several of these attributes, each with its own index.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class LogCategoryFieldAttribute : EntityFieldReferenceAttribute
{
	public LogCategoryFieldIndex FieldIndex { get; set; }
	public LogCategoryFieldAttribute(LogCategoryFieldIndex field)
	{
		this.FieldIndex = field;
	}

	public override iEntityField? Field
	{
		get
		{
			switch (this.FieldIndex)
			{
				case LogCategoryFieldIndex.Id: return Entities.LogCategoryFields.Id;
				case LogCategoryFieldIndex.Category: return Entities.LogCategoryFields.Category;
				case LogCategoryFieldIndex.DateCreated: return Entities.LogCategoryFields.DateCreated;
				case LogCategoryFieldIndex.DateModified: return Entities.LogCategoryFields.DateModified;
				default: return null;
			}
		}
	}
}
