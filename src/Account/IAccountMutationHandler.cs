/*
 * Contract for a mutation handler item that searches accounts by query text within a list of
 * domain keys, and that reacts to a mutation of one account.
 */
using System.Collections.Generic;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Account;

public interface IAccountMutationHandler:IMutationHandlerItem
{
	List<SimpleAccountModel> Query(string query,List<uint>fkDomain);

	void HandleMutation(CmsRequestContext requestContext,EntityHelper entityHelper,iAccountModel account,TypeOfMutation typeOfMutation);
}
