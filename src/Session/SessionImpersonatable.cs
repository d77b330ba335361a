/*
 * Extends the session container contract with one operation that impersonates a given account.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session
{
    public interface SessionImpersonatable : ISessionContainer
    {
        public void ImpersonateAccount(iAccountModel account);
    }
}
