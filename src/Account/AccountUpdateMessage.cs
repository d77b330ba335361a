/*
 * Message naming the key of the account an update concerns.
 */
using QuaraNo.Common.Exceptions;

namespace QuaraNo.Cms.Account
{
    public class AccountUpdateMessage
    {
        public uint? FkAccount { get; set; }
    }
}
