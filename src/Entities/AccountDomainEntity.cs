/*
 * Typed wrapper over a row pairing an account with a domain, the mapping that the Obsolete
 * attributes on AccountEntity.FkDomain point to. Reads go through GetValue<T> and writes through
 * the base indexer, keyed by AccountDomainFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class AccountDomainEntity : EntityBase
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public AccountDomainEntity() : base(AccountDomainFields.Table)
        {

        }


        /// <summary>
        /// Object id
        /// </summary>
        public UInt32 Id
        {
            get { return GetValue<UInt32>(AccountDomainFields.Id.Field); }
            set { this[AccountDomainFields.Id.Field] = value; }
        }


        /// <summary>
        /// Account
        /// </summary>
        public UInt32? FkAccount
        {
            // Both keys are nullable UInt32, so either side of the pairing may be unset.
            get { return GetValue<UInt32?>(AccountDomainFields.FkAccount.Field); }
            set { this[AccountDomainFields.FkAccount.Field] = value; }
        }


        /// <summary>
        /// Domain
        /// </summary>
        public UInt32? FkDomain
        {
            get { return GetValue<UInt32?>(AccountDomainFields.FkDomain.Field); }
            set { this[AccountDomainFields.FkDomain.Field] = value; }
        }
    }
}
