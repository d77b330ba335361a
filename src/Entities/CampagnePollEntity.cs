/*
 * Typed view of one CampagnePollFields row: a primary key, the poll text, and created and modified
 * timestamps. Getters and setters go through EntityBase's GetValue and indexer with the matching
 * field descriptor.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// Has no reference to its choices or answers; those rows point back to it through their own
/// FkPoll.
/// </summary>
public class CampagnePollEntity : EntityBase {
	/// <summary>
	/// Ties the instance to CampagnePollFields.Table.
	/// </summary>
	public CampagnePollEntity() : base(CampagnePollFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampagnePollFields.Id.Field); set => base[CampagnePollFields.Id.Field] = value;  }

    /// <summary>
    /// Nullable poll text.
    /// </summary>
    public System.String? Poll  { get => base.GetValue<System.String?>(CampagnePollFields.Poll.Field); set => base[CampagnePollFields.Poll.Field] = value;  }

	/// <summary>
	/// Nullable creation time.
	/// </summary>
	public System.DateTime? CreatedOn  { get => base.GetValue<System.DateTime?>(CampagnePollFields.CreatedOn.Field); set => base[CampagnePollFields.CreatedOn.Field] = value;  }

	/// <summary>
	/// Nullable modification time; the caller sets it.
	/// </summary>
	public System.DateTime? ModifiedOn  { get => base.GetValue<System.DateTime?>(CampagnePollFields.ModifiedOn.Field); set => base[CampagnePollFields.ModifiedOn.Field] = value;  }
}
