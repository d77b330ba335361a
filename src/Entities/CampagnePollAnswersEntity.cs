/*
 * Maps a row of the CampagnePollAnswersFields table onto typed properties: a UInt32 primary key,
 * four nullable UInt32 references tagged with poll, session, account and answer indexes, and
 * created and modified timestamps. Each property's getter and setter use the same field key. The
 * getter reads through base.GetValue with the declared type, and the setter stores through the
 * base indexer.
 */
using QuaraNo.Orm.Filter;
using QuaraNo.Orm.LiteDb.Extensions;
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

/// <summary>
/// A row links one answer to a poll, and to a session and an account; each link is a separate
/// nullable key.
/// </summary>
public class CampagnePollAnswersEntity : EntityBase {
	/// <summary>
	/// Binds the entity to CampagnePollAnswersFields.Table, the source of all field descriptors
	/// used below.
	/// </summary>
	public CampagnePollAnswersEntity() : base(CampagnePollAnswersFields.Table) {}

    /// <summary>(Primary)</summary>
    public System.UInt32  Id  { get => base.GetValue<System.UInt32>(CampagnePollAnswersFields.Id.Field); set => base[CampagnePollAnswersFields.Id.Field] = value;  }

    /// <summary>(Index: ix_poll)</summary>
    public System.UInt32? FkPoll  { get => base.GetValue<System.UInt32?>(CampagnePollAnswersFields.FkPoll.Field); set => base[CampagnePollAnswersFields.FkPoll.Field] = value;  }

    /// <summary>(Index: ix_session)</summary>
    public System.UInt32? FkSession  { get => base.GetValue<System.UInt32?>(CampagnePollAnswersFields.FkSession.Field); set => base[CampagnePollAnswersFields.FkSession.Field] = value;  }

    /// <summary>(Index: ix_account)</summary>
    public System.UInt32? FkAccount  { get => base.GetValue<System.UInt32?>(CampagnePollAnswersFields.FkAccount.Field); set => base[CampagnePollAnswersFields.FkAccount.Field] = value;  }

    /// <summary>(Index: ix_answer)</summary>
    public System.UInt32? FkAnswer  { get => base.GetValue<System.UInt32?>(CampagnePollAnswersFields.FkAnswer.Field); set => base[CampagnePollAnswersFields.FkAnswer.Field] = value;  }

	/// <summary>
	/// Nullable, so a row saved without a timestamp reads back as null rather than failing.
	/// </summary>
	public System.DateTime? CreatedOn  { get => base.GetValue<System.DateTime?>(CampagnePollAnswersFields.CreatedOn.Field); set => base[CampagnePollAnswersFields.CreatedOn.Field] = value;  }

	/// <summary>
	/// Not updated by this class; a caller changing the row must assign it.
	/// </summary>
	public System.DateTime? ModifiedOn  { get => base.GetValue<System.DateTime?>(CampagnePollAnswersFields.ModifiedOn.Field); set => base[CampagnePollAnswersFields.ModifiedOn.Field] = value;  }
}
