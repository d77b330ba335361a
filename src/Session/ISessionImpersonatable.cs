/*
 * A session container that can also take on a given account.
 */
using System.Data.Common;
using System.Text.Json.Serialization;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Session;
public interface ISessionImpersonatable : ISessionContainer
{
    void ImpersonateAccount(iAccountModel account);
}
