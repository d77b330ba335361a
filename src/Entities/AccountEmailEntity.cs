/*
 * Typed wrapper over a row holding one email address for an account, together with its
 * verification and last-modified times. Each property reads via GetValue<T> and writes via the
 * base indexer, using the AccountEmailFields key of the same name. The entity keeps no extra
 * state.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class AccountEmailEntity : EntityBase
    {
        public AccountEmailEntity() : base(AccountEmailFields.Table)
        {

        }


        /// <summary>
        /// Object id
        /// </summary>
        public UInt32 Id
        {
            get { return GetValue<UInt32>(AccountEmailFields.Id.Field); }
            set { this[AccountEmailFields.Id.Field] = value; }
        }


        /// <summary>
        /// Account
        /// </summary>
        public UInt32? FkAccount
        {
            // Nullable, so an address row can exist without an owning account set.
            get { return GetValue<UInt32?>(AccountEmailFields.FkAccount.Field); }
            set { this[AccountEmailFields.FkAccount.Field] = value; }
        }


        public string Email
        {
            get { return GetValue<string>(AccountEmailFields.Email.Field); }
            set { this[AccountEmailFields.Email.Field] = value; }
        }


        /// <summary>
        /// Verified date
        /// </summary>
        public DateTime? VerifiedOn
        {
            // A nullable DateTime, so an address with no recorded verification carries no value
            // here.
            get { return GetValue<DateTime?>(AccountEmailFields.VerifiedOn.Field); }
            set { this[AccountEmailFields.VerifiedOn.Field] = value; }
        }


        /// <summary>
        /// When was it modified last
        /// </summary>
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(AccountEmailFields.DateModified.Field); }
            set { this[AccountEmailFields.DateModified.Field] = value; }
        }
    }
}
