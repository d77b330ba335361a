/*
 * Account mutation handler that passes its logger helper and service scope factory to
 * DefaultMutationHandler for AccountEntity, and exposes virtual query and mutation hooks that
 * derived classes can override.
 */
using System.Collections.Generic;

using static QuaraNo.Cms.Entities.AccountFieldAttribute;

using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Orm.Entities;
using QuaraNo.Common.Threading;

using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms.Account;

public class AccountMutationHandler : DefaultMutationHandler<AccountEntity>, IAccountMutationHandler
{
	public AccountMutationHandler(MutationLoggerHelper loggerHelper, IServiceScopeFactory serviceScopeFactory)
		: base(loggerHelper, serviceScopeFactory)
	{
	}

	/// <summary>
	/// Returns null here, so callers must allow for a null list as a possible result.
	/// </summary>
	public virtual List<SimpleAccountModel> Query(string query, List<uint> fkDomain)
	{
		return null;
	}

	public virtual void HandleMutation(CmsRequestContext requestContext, EntityHelper entityHelper, iAccountModel account, TypeOfMutation typeOfMutation)
	{
	}
}
