/*
 * Property attribute whose Field getter turns an Iso3166FieldIndex into the matching static
 * descriptor on Iso3166Fields, the same descriptors that Iso3166Entity uses for its accessors.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[AttributeUsage(AttributeTargets.Property)]
public class Iso3166FieldAttribute : EntityFieldReferenceAttribute
{
	public Iso3166FieldIndex FieldIndex { get; set; }
	public Iso3166FieldAttribute(Iso3166FieldIndex field)
	{
		this.FieldIndex = field;
	}

	public override iEntityField? Field
	{
		get
		{
			switch (this.FieldIndex)
			{
				case Iso3166FieldIndex.Id: return Entities.Iso3166Fields.Id;
				case Iso3166FieldIndex.Label: return Entities.Iso3166Fields.Label;
				// The enum and descriptor names differ in casing here (Cc2 to CC2, and NL to Nl
				// below), so the mapping rests on these case lines and not on matching names.
				case Iso3166FieldIndex.Cc2: return Entities.Iso3166Fields.CC2;
				case Iso3166FieldIndex.Cc3: return Entities.Iso3166Fields.Cc3;
				case Iso3166FieldIndex.Number: return Entities.Iso3166Fields.Number;
				case Iso3166FieldIndex.FkDefaultCulture: return Entities.Iso3166Fields.FkDefaultCulture;
				case Iso3166FieldIndex.DateStart: return Entities.Iso3166Fields.DateStart;
				case Iso3166FieldIndex.DateEnd: return Entities.Iso3166Fields.DateEnd;
				case Iso3166FieldIndex.NL: return Entities.Iso3166Fields.Nl;
				case Iso3166FieldIndex.En: return Entities.Iso3166Fields.En;
				case Iso3166FieldIndex.DateModified: return Entities.Iso3166Fields.DateModified;
				case Iso3166FieldIndex.Latitude: return Entities.Iso3166Fields.Latitude;
				case Iso3166FieldIndex.Longitude: return Entities.Iso3166Fields.Longitude;
				case Iso3166FieldIndex.De: return Entities.Iso3166Fields.De;
				// Index values with no case here return null.
				default: return null;
			}
		}
	}
}
