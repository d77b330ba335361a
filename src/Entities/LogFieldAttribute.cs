/*
 * Property attribute that resolves a LogFieldIndex to its LogFields descriptor, and returns null
 * for any index with no case.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[AttributeUsage(AttributeTargets.Property)]
public class LogFieldAttribute : EntityFieldReferenceAttribute
{
	public LogFieldIndex FieldIndex { get; set; }
	public LogFieldAttribute(LogFieldIndex field)
	{
		this.FieldIndex = field;
	}

	public override iEntityField? Field
	{
		get
		{
			switch (this.FieldIndex)
			{
				case LogFieldIndex.Id: return Entities.LogFields.Id;
				case LogFieldIndex.DateCreated: return Entities.LogFields.DateCreated;
				case LogFieldIndex.Message: return Entities.LogFields.Message;
				// The enum name FkCat differs from the descriptor it returns, FkCategory, so
				// renaming either side means updating this line.
				case LogFieldIndex.FkCat: return Entities.LogFields.FkCategory;
				case LogFieldIndex.Ipv4: return Entities.LogFields.Ipv4;
				case LogFieldIndex.FkSession: return Entities.LogFields.FkSession;
				case LogFieldIndex.FkAccount: return Entities.LogFields.FkAccount;
				// The case order does not follow LogEntity's property order, and only the enum
				// value decides the result.
				case LogFieldIndex.Level: return Entities.LogFields.Level;
				case LogFieldIndex.FkRequest: return Entities.LogFields.FkRequest;
				default: return null;
			}
		}
	}
}
