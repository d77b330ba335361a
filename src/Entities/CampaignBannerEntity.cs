/*
 * Typed view of one CampaignBannerFields row. It holds a primary key, a nullable campaign
 * reference, a label, a placement described by two nullable enums, a URL, a media type reference,
 * pixel-style size values, a file name, and timestamps. Every getter calls base.GetValue with the
 * property's declared type, including the enum and string types. Every setter stores through the
 * base indexer under the same descriptor.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// FkCampagne relates banners to a campaign, and CampagneViewEntity rows refer back to banners
/// through FkBanner.
/// </summary>
public class CampaignBannerEntity : EntityBase {
	/// <summary>
	/// Binds the entity to CampaignBannerFields.Table.
	/// </summary>
	public CampaignBannerEntity() : base(CampaignBannerFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampaignBannerFields.Id.Field); set => base[CampaignBannerFields.Id.Field] = value;  }

    /// <summary>(Index: ix_campagne)</summary>
    public System.UInt32? FkCampagne  { get => base.GetValue<System.UInt32?>(CampaignBannerFields.FkCampagne.Field); set => base[CampaignBannerFields.FkCampagne.Field] = value;  }

    /// <summary>
    /// Nullable label text.
    /// </summary>
    public System.String? Label  { get => base.GetValue<System.String?>(CampaignBannerFields.Label.Field); set => base[CampaignBannerFields.Label.Field] = value;  }

    /// <summary>(Index: ix_location)</summary>
    public CampaignBannerLocation? Location  { get => base.GetValue<CampaignBannerLocation?>(CampaignBannerFields.Location.Field); set => base[CampaignBannerFields.Location.Field] = value;  }

    /// <summary>(Index: ix_direction)</summary>
    public CampaignBannerDirection? Direction  { get => base.GetValue<CampaignBannerDirection?>(CampaignBannerFields.Direction.Field); set => base[CampaignBannerFields.Direction.Field] = value;  }

    /// <summary>
    /// Nullable string; no format is checked here.
    /// </summary>
    public System.String? Url  { get => base.GetValue<System.String?>(CampaignBannerFields.Url.Field); set => base[CampaignBannerFields.Url.Field] = value;  }

    /// <summary>
    /// The property is spelled FKMimetype but reads and writes the CampaignBannerFields.FkMimetype
    /// field.
    /// </summary>
    public System.UInt32? FKMimetype  { get => base.GetValue<System.UInt32?>(CampaignBannerFields.FkMimetype.Field); set => base[CampaignBannerFields.FkMimetype.Field] = value;  }

    /// <summary>
    /// Signed Int32?, unlike the UInt32 keys, so nothing here rejects negative values.
    /// </summary>
    public System.Int32? Width  { get => base.GetValue<System.Int32?>(CampaignBannerFields.Width.Field); set => base[CampaignBannerFields.Width.Field] = value;  }

    /// <summary>
    /// Same type and range as Width.
    /// </summary>
    public System.Int32? Height  { get => base.GetValue<System.Int32?>(CampaignBannerFields.Height.Field); set => base[CampaignBannerFields.Height.Field] = value;  }

    /// <summary>
    /// Nullable file name, stored separately from Url.
    /// </summary>
    public System.String? Filename  { get => base.GetValue<System.String?>(CampaignBannerFields.Filename.Field); set => base[CampaignBannerFields.Filename.Field] = value;  }

	/// <summary>
	/// Nullable creation time.
	/// </summary>
	public System.DateTime? CreatedOn  { get => base.GetValue<System.DateTime?>(CampaignBannerFields.CreatedOn.Field); set => base[CampaignBannerFields.CreatedOn.Field] = value;  }

	/// <summary>
	/// Nullable modification time, left for the caller to set.
	/// </summary>
	public System.DateTime? ModifiedOn  { get => base.GetValue<System.DateTime?>(CampaignBannerFields.ModifiedOn.Field); set => base[CampaignBannerFields.ModifiedOn.Field] = value;  }
}
