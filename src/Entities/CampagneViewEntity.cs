/*
 * Records one view as a row of the CampaignViewFields table, with a primary key, nullable session,
 * account and banner references, and a creation time. There is no modification timestamp, so a
 * stored row has no place to record later edits. Each property goes through EntityBase's GetValue
 * and indexer using the same CampaignViewFields descriptor.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// The class is named CampagneViewEntity, but all of its descriptors come from CampaignViewFields.
/// </summary>
public class CampagneViewEntity : EntityBase {
	/// <summary>
	/// Passes CampaignViewFields.Table to the base to match the field descriptors used below.
	/// </summary>
	public CampagneViewEntity() : base(CampaignViewFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampaignViewFields.Id.Field); set => base[CampaignViewFields.Id.Field] = value;  }

    /// <summary>(Index: ix_session)</summary>
    public System.UInt32? FkSession  { get => base.GetValue<System.UInt32?>(CampaignViewFields.FkSession.Field); set => base[CampaignViewFields.FkSession.Field] = value;  }

    /// <summary>(Index: ix_account)</summary>
    public System.UInt32? FkAccount  { get => base.GetValue<System.UInt32?>(CampaignViewFields.FkAccount.Field); set => base[CampaignViewFields.FkAccount.Field] = value;  }

    /// <summary>(Index: ix_campagne)</summary>
    public System.UInt32? FkBanner  { get => base.GetValue<System.UInt32?>(CampaignViewFields.FkBanner.Field); set => base[CampaignViewFields.FkBanner.Field] = value;  }

    /// <summary>(Index: ix_created)</summary>
    public System.DateTime? CreatedOn  { get => base.GetValue<System.DateTime?>(CampaignViewFields.CreatedOn.Field); set => base[CampaignViewFields.CreatedOn.Field] = value;  }
}
