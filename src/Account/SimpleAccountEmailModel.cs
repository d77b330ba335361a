/*
 * Projection of one additional email of an account, with its id, address and verification date; a
 * null Verified means no verification date is stored.
 */
using System;

using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Account;

public class SimpleAccountEmailModel
{
	[EntityProjector(true)]
	[AccountEmailField(AccountEmailFieldIndex.Id)]
	public uint? Id { get; set; }

	[AccountEmailField(AccountEmailFieldIndex.Email)]
	public string Email { get; set; }

	[AccountEmailField(AccountEmailFieldIndex.DateVerified)]
	public DateTime? Verified { get; set; }
}
