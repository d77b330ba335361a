/*
 * Typed wrapper over one account row: name and email, credentials, timestamps, login-failure
 * tracking, flags, and links to a culture and the obsolete domain. Every property is a
 * pass-through. Getters call the inherited GetValue<T> with the AccountFields key of the same
 * name, and setters assign the inherited indexer with that key, so values live only in the base
 * entity. Many members are nullable, so callers must handle absent timestamps, counters and flags.
 * New code is pointed to AccountDomainEntity by the Obsolete attributes on FkDomain.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class AccountEntity : EntityBase
    {
        public AccountEntity() : base(AccountFields.Table)
        {

        }


        /// <summary>
        /// Object id
        /// </summary>
        public UInt32 Id
        {
            get { return GetValue<UInt32>(AccountFields.Id.Field); }
            set { this[AccountFields.Id.Field] = value; }
        }


        public string Name
        {
            get { return GetValue<string>(AccountFields.Name.Field); }
            set { this[AccountFields.Name.Field] = value; }
        }


#pragma warning disable CS8603 // Possible null reference return.

        /// <summary>
        /// Mail address. Must be unique
        /// </summary>
        public string Email
        {
            get { return GetValue<string>(AccountFields.Email.Field); }
            set { this[AccountFields.Email.Field] = value; }
        }


#pragma warning restore CS8603 // Possible null reference return.

        /// <summary>
        /// Where does the acccount originates from - internal or external
        /// </summary>
        public eAccountOrigin Origin
        {
            // Read back as the eAccountOrigin enum, and the setter stores the enum value itself
            // through the indexer.
            get { return GetValue<eAccountOrigin>(AccountFields.Origin.Field); }
            set { this[AccountFields.Origin.Field] = value; }
        }


        /// <summary>
        /// Provided salt
        /// </summary>
        public string Salt
        {
            // Salt and Secret are stored exactly as given, with no hashing or encryption in this
            // class, so callers must supply already processed values.
            get { return GetValue<string>(AccountFields.Salt.Field); }
            set { this[AccountFields.Salt.Field] = value; }
        }


        /// <summary>
        /// Encrypted and eventually time based password
        /// </summary>
        public string Secret
        {
            get { return GetValue<string>(AccountFields.Secret.Field); }
            set { this[AccountFields.Secret.Field] = value; }
        }


        /// <summary>
        /// When was account created
        /// </summary>
        public DateTime? DateCreated
        {
            get { return GetValue<DateTime?>(AccountFields.DateCreated.Field); }
            set { this[AccountFields.DateCreated.Field] = value; }
        }


        /// <summary>
        /// When was account modified last
        /// </summary>
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(AccountFields.DateModified.Field); }
            set { this[AccountFields.DateModified.Field] = value; }
        }


        public DateTime? DateAccess
        {
            get { return GetValue<DateTime?>(AccountFields.DateAccess.Field); }
            set { this[AccountFields.DateAccess.Field] = value; }
        }


        /// <summary>
        /// Last access of account
        /// </summary>
        public DateTime? DateLastAccess
        {
            get { return GetValue<DateTime?>(AccountFields.DateLastAccess.Field); }
            set { this[AccountFields.DateLastAccess.Field] = value; }
        }


        /// <summary>
        /// Time of last msg send
        /// </summary>
        public DateTime? DateSendAccessMsg
        {
            get { return GetValue<DateTime?>(AccountFields.DateSendAccessMsg.Field); }
            set { this[AccountFields.DateSendAccessMsg.Field] = value; }
        }


        /// <summary>
        /// Is account active
        /// </summary>
        public bool IsActive
        {
            get { return GetValue<bool>(AccountFields.IsActive.Field); }
            set { this[AccountFields.IsActive.Field] = value; }
        }


        /// <summary>
        /// Failed tries
        /// </summary>
        public int? LoginFailed
        {
            // This class neither increments nor resets the failure count, and it does not touch
            // DateLastAttempt below; callers set both.
            get { return GetValue<int?>(AccountFields.LoginFailed.Field); }
            set { this[AccountFields.LoginFailed.Field] = value; }
        }


        public DateTime? DateLastAttempt
        {
            get { return GetValue<DateTime?>(AccountFields.DateLastAttempt.Field); }
            set { this[AccountFields.DateLastAttempt.Field] = value; }
        }


        /// <summary>
        /// Must change password
        /// </summary>
        public bool? PasswordChange
        {
            get { return GetValue<bool?>(AccountFields.PasswordChange.Field); }
            set { this[AccountFields.PasswordChange.Field] = value; }
        }


        [Obsolete("Field is obsolete, replace with AccountDomainEntity")]
        public UInt32? FkDomain
        {
            // Reading FkDomain raises only a compiler warning because the Obsolete attribute on
            // the property has no error flag.
            get { return GetValue<UInt32?>(AccountFields.FkDomain.Field); }

            // Passing true turns the attribute into an error, so any assignment to FkDomain fails
            // to compile while reads still work.
            [Obsolete("Field is obsolete, replace with AccountDomainEntity", true)]
            set { this[AccountFields.FkDomain.Field] = value; }
        }


        public uint? FkCulture
        {
            // The property is declared as uint? and read as UInt32?, which are the same type, so
            // no conversion takes place.
            get { return GetValue<UInt32?>(AccountFields.FkCulture.Field); }
            set { this[AccountFields.FkCulture.Field] = value; }
        }


        /// <summary>
        /// Does the account have an avatar
        /// </summary>
        public bool? HasAvatar
        {
            get { return GetValue<bool?>(AccountFields.HasAvatar.Field); }
            set { this[AccountFields.HasAvatar.Field] = value; }
        }


        public int? Switches
        {
            // Read as Int32?, the same type as the declared int?, so a missing value comes back as
            // null rather than zero.
            get { return GetValue<Int32?>(AccountFields.Switches.Field); }
            set { this[AccountFields.Switches.Field] = value; }
        }


        /// <summary>
        /// Encrypted 2 Factor authentication secret
        /// </summary>
        public string Secret2Fa
        {
            // Stored as the string given, with no encryption or decryption in this property.
            get { return GetValue<string>(AccountFields.Secret2Fa.Field); }
            set { this[AccountFields.Secret2Fa.Field] = value; }
        }
    }
}
