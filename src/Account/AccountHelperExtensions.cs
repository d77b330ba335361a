/*
 * Checks whether an email address is already taken by an account other than the given one,
 * matching either an account's main email or any of its linked additional emails.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Account
{
	public static class AccountHelperExtensions
	{
        public static bool EmailAddressInUse(this CmsAccountHelper cmsAccountHelper, EntityHelper entityHelper, string email, uint excludeaccount)
        {
            return entityHelper.Count<AccountEntity>(new Query()
                .SetTable(AccountFields.Table)
                .AddJoin(AccountFields.Relation.Email, JoinType.Left)
                .AddCondition(AccountFields.Id != excludeaccount)
                .AddCondition(AccountFields.Email == email | AccountEmailFields.Email == email)) > 0;
        }
    }
}
