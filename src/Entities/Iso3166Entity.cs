/*
 * Typed entity over the table described by Iso3166Fields.Table. Each property is a thin accessor:
 * the getter reads through GetValue<T> and the setter writes through the base indexer. Both are
 * keyed by the .Field of the matching Iso3166Fields descriptor, so the values live in the base
 * class's storage and not in fields of this class.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

public class Iso3166Entity : EntityBase
{
	/// <summary>
	/// Passing the table descriptor to the base binds every accessor below to that table's columns.
	/// </summary>
	public Iso3166Entity() : base(Entities.Iso3166Fields.Table)
	{
	}
	/// <summary>
	/// Id is the only non-nullable property, and every other column is read as a nullable type.
	/// </summary>
	public uint Id 
	{
		get
		{
			return this.GetValue<uint>(Entities.Iso3166Fields.Id.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Id.Field] = value;
		}
	}
	public string? Label 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.Label.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Label.Field] = value;
		}
	}
	public string? CC2 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.CC2.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.CC2.Field] = value;
		}
	}
	public string? Cc3 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.Cc3.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Cc3.Field] = value;
		}
	}
	/// <summary>
	/// Number is typed int?, while Id and FkDefaultCulture use unsigned types, and
	/// GetValue&lt;T&gt; is asked for exactly that type.
	/// </summary>
	public int? Number 
	{
		get
		{
			return this.GetValue<int?>(Entities.Iso3166Fields.Number.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Number.Field] = value;
		}
	}
	public uint? FkDefaultCulture 
	{
		get
		{
			return this.GetValue<uint?>(Entities.Iso3166Fields.FkDefaultCulture.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.FkDefaultCulture.Field] = value;
		}
	}
	public DateTime? DateStart 
	{
		get
		{
			return this.GetValue<DateTime?>(Entities.Iso3166Fields.DateStart.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.DateStart.Field] = value;
		}
	}
	public DateTime? DateEnd 
	{
		get
		{
			return this.GetValue<DateTime?>(Entities.Iso3166Fields.DateEnd.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.DateEnd.Field] = value;
		}
	}
	/// <summary>
	/// Nl, En and De are separate string columns, and each has its own descriptor.
	/// </summary>
	public string? Nl 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.Nl.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Nl.Field] = value;
		}
	}
	public string? En 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.En.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.En.Field] = value;
		}
	}
	public DateTime? DateModified 
	{
		get
		{
			return this.GetValue<DateTime?>(Entities.Iso3166Fields.DateModified.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.DateModified.Field] = value;
		}
	}
	/// <summary>
	/// Latitude and Longitude are stored as separate double? values, and this class does no range
	/// check on them.
	/// </summary>
	public double? Latitude 
	{
		get
		{
			return this.GetValue<double?>(Entities.Iso3166Fields.Latitude.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Latitude.Field] = value;
		}
	}
	public double? Longitude 
	{
		get
		{
			return this.GetValue<double?>(Entities.Iso3166Fields.Longitude.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.Longitude.Field] = value;
		}
	}
	public string? De 
	{
		get
		{
			return this.GetValue<string?>(Entities.Iso3166Fields.De.Field);
		}
		set
		{
			this[Entities.Iso3166Fields.De.Field] = value;
		}
	}
}
