/*
 * Typed view of one CampagnePollChoicesFields row: a primary key, a nullable reference to a poll,
 * and the choice text, all read and written through the EntityBase field store.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// Several rows can share one FkPoll value, one per choice offered for that poll.
/// </summary>
public class CampagnePollChoicesEntity : EntityBase {
	/// <summary>
	/// Supplies the table descriptor to the base constructor.
	/// </summary>
	public CampagnePollChoicesEntity() : base(CampagnePollChoicesFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampagnePollChoicesFields.Id.Field); set => base[CampagnePollChoicesFields.Id.Field] = value;  }

    /// <summary>(Index: ix_poll)</summary>
    public System.UInt32? FkPoll  { get => base.GetValue<System.UInt32?>(CampagnePollChoicesFields.FkPoll.Field); set => base[CampagnePollChoicesFields.FkPoll.Field] = value;  }

    /// <summary>
    /// Nullable string, so a choice without text reads as null.
    /// </summary>
    public System.String? Choice  { get => base.GetValue<System.String?>(CampagnePollChoicesFields.Choice.Field); set => base[CampagnePollChoicesFields.Choice.Field] = value;  }
}
