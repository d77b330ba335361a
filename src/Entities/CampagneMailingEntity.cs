/*
 * Typed wrapper over an EntityBase row of the CampagneMailingFields table. Each property getter
 * calls base.GetValue with the property's own type, and each setter writes to the base indexer
 * under the same field descriptor. No fields are declared here, so all values sit in the base
 * class's storage.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

public class CampagneMailingEntity : EntityBase {
	/// <summary>
	/// Hands CampagneMailingFields.Table to the base, matching the table whose field descriptors
	/// every property below uses.
	/// </summary>
	public CampagneMailingEntity() : base(CampagneMailingFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampagneMailingFields.Id.Field); set => base[CampagneMailingFields.Id.Field] = value;  }

    /// <summary>
    /// Declared nullable and read as a nullable UInt32, so an absent value comes back as null.
    /// </summary>
    public System.UInt32? FkCampagne  { get => base.GetValue<System.UInt32?>(CampagneMailingFields.FkCampagne.Field); set => base[CampagneMailingFields.FkCampagne.Field] = value;  }

	/// <summary>
	/// Typed DateTime?, so an unset creation time can read back as null; nothing in this class
	/// fills it in.
	/// </summary>
	public System.DateTime? CreatedOn  { get => base.GetValue<System.DateTime?>(CampagneMailingFields.CreatedOn.Field); set => base[CampagneMailingFields.CreatedOn.Field] = value;  }

	/// <summary>
	/// Same nullable pattern as CreatedOn; callers must set it themselves when a row changes.
	/// </summary>
	public System.DateTime? ModifiedOn  { get => base.GetValue<System.DateTime?>(CampagneMailingFields.ModifiedOn.Field); set => base[CampagneMailingFields.ModifiedOn.Field] = value;  }
}
