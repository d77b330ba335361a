/*
 * Typed wrapper over one row of the AccountAuthorizationFields table, linking an account to an
 * authentication record and holding created and modified timestamps. Each getter calls the
 * inherited GetValue<T> and each setter assigns the inherited indexer, both keyed by the matching
 * field's Field member. The class therefore keeps no state of its own.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class AccountAuthorizationEntity : EntityBase
    {
        /// <summary>
        /// The table descriptor goes to the base constructor, while the properties below supply
        /// only field keys.
        /// </summary>
        public AccountAuthorizationEntity() : base(AccountAuthorizationFields.Table)
        {

        }


        /// <summary>
        /// Object id
        /// </summary>
        public UInt32 Id
        {
            get { return GetValue<UInt32>(AccountAuthorizationFields.Id.Field); }
            set { this[AccountAuthorizationFields.Id.Field] = value; }
        }


        /// <summary>
        /// Account
        /// </summary>
        public UInt32 FkAcccount
        {
            // The property named FkAcccount reads and writes the FkAccount field, so callers must
            // use the property name as spelled.
            get { return GetValue<UInt32>(AccountAuthorizationFields.FkAccount.Field); }
            set { this[AccountAuthorizationFields.FkAccount.Field] = value; }
        }


        /// <summary>
        /// Authentication
        /// </summary>
        public UInt32 FkAuthentication
        {
            // Unlike the nullable keys of AccountDomainEntity, both keys here are plain UInt32.
            get { return GetValue<UInt32>(AccountAuthorizationFields.FkAuthentication.Field); }
            set { this[AccountAuthorizationFields.FkAuthentication.Field] = value; }
        }


        /// <summary>
        /// When was it created
        /// </summary>
        public DateTime? DateCreated
        {
            // Typed as nullable, so callers must handle a row with no creation time.
            get { return GetValue<DateTime?>(AccountAuthorizationFields.DateCreated.Field); }
            set { this[AccountAuthorizationFields.DateCreated.Field] = value; }
        }


        /// <summary>
        /// When was it modified last
        /// </summary>
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(AccountAuthorizationFields.DateModified.Field); }
            set { this[AccountAuthorizationFields.DateModified.Field] = value; }
        }
    }
}
