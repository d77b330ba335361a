/*
 * Typed entity over the log table given by LogFields.Table. Each property gets its value with
 * GetValue<T> and sets it through the base indexer, keyed by the Field of the matching LogFields
 * descriptor.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

public class LogEntity : EntityBase
{
	public LogEntity() : base(Entities.LogFields.Table)
	{
	}
	public uint Id 
	{
		get
		{
			return this.GetValue<uint>(Entities.LogFields.Id.Field);
		}
		set
		{
			this[Entities.LogFields.Id.Field] = value;
		}
	}
	/// <summary>
	/// Level is stored and read as the nullable ApplicationLoggingLevel enum, so GetValue is asked
	/// for that enum type directly.
	/// </summary>
	public Cms.Logging.ApplicationLoggingLevel? Level 
	{
		get
		{
			return this.GetValue<Cms.Logging.ApplicationLoggingLevel?>(Entities.LogFields.Level.Field);
		}
		set
		{
			this[Entities.LogFields.Level.Field] = value;
		}
	}
	public DateTime? DateCreated 
	{
		get
		{
			return this.GetValue<DateTime?>(Entities.LogFields.DateCreated.Field);
		}
		set
		{
			this[Entities.LogFields.DateCreated.Field] = value;
		}
	}
	public string? Message 
	{
		get
		{
			return this.GetValue<string?>(Entities.LogFields.Message.Field);
		}
		set
		{
			this[Entities.LogFields.Message.Field] = value;
		}
	}
	/// <summary>
	/// Ipv4 is held as an int? column value, and this class does no conversion to or from an
	/// address form.
	/// </summary>
	public int? Ipv4 
	{
		get
		{
			return this.GetValue<int?>(Entities.LogFields.Ipv4.Field);
		}
		set
		{
			this[Entities.LogFields.Ipv4.Field] = value;
		}
	}
	/// <summary>
	/// FkRequest is the only long? key, while the other foreign keys are uint?.
	/// </summary>
	public long? FkRequest 
	{
		get
		{
			return this.GetValue<long?>(Entities.LogFields.FkRequest.Field);
		}
		set
		{
			this[Entities.LogFields.FkRequest.Field] = value;
		}
	}
	public uint? FkCategory 
	{
		get
		{
			return this.GetValue<uint?>(Entities.LogFields.FkCategory.Field);
		}
		set
		{
			this[Entities.LogFields.FkCategory.Field] = value;
		}
	}
	public uint? FkSession 
	{
		get
		{
			return this.GetValue<uint?>(Entities.LogFields.FkSession.Field);
		}
		set
		{
			this[Entities.LogFields.FkSession.Field] = value;
		}
	}
	public uint? FkAccount 
	{
		get
		{
			return this.GetValue<uint?>(Entities.LogFields.FkAccount.Field);
		}
		set
		{
			this[Entities.LogFields.FkAccount.Field] = value;
		}
	}
}
