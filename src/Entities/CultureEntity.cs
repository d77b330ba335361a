/*
 * Typed view of one CultureFields row, carrying a culture string, a language name, a language code
 * enum and a modification time. Culture and LanguageCode each carry a unique index tag, so two
 * rows should not share either value. Reads go through EntityBase.GetValue and writes go through
 * the base indexer.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Entities;

/// <summary>Table: Culture tabel for translations</summary>
public class CultureEntity : EntityBase {
	/// <summary>
	/// Hands CultureFields.Table to the base.
	/// </summary>
	public CultureEntity() : base(CultureFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CultureFields.Id.Field); set => base[CultureFields.Id.Field] = value;  }

    /// <summary>(Unique Index: ux_culture)</summary>
    public System.String? Culture  { get => base.GetValue<System.String?>(CultureFields.Culture.Field); set => base[CultureFields.Culture.Field] = value;  }

    /// <summary>
    /// Nullable language name with no index, so duplicates are allowed.
    /// </summary>
    public System.String? Language  { get => base.GetValue<System.String?>(CultureFields.Language.Field); set => base[CultureFields.Language.Field] = value;  }

    /// <summary>(Unique Index: ix_code)</summary>
    public AvailableCultures? LanguageCode  { get => base.GetValue<AvailableCultures?>(CultureFields.LanguageCode.Field); set => base[CultureFields.LanguageCode.Field] = value;  }

	/// <summary>
	/// This is the only timestamp in the class; there is no CreatedOn.
	/// </summary>
	public System.DateTime? ModifiedOn  { get => base.GetValue<System.DateTime?>(CultureFields.ModifiedOn.Field); set => base[CultureFields.ModifiedOn.Field] = value;  }
}
