using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Linq;
using QuaraNo.Common;
using QuaraNo.Cms;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity class which represents the entity 'DomainSmtp'. </summary>
	public  class DomainSmtpEntity : EntityBase
	{
		/// <summary> CTor</summary>
		public DomainSmtpEntity() : base(DomainSmtpFields.Table)
		{
		}
		
		/// <summary>The Id property of the Entity DomainSmtp<br/><br/>  </summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."id".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, true, true</remarks>
		public uint Id
		{
			get { return GetValue<uint>(DomainSmtpFields.Id.Field); }
			set { this[DomainSmtpFields.Id.Field] = value; }
		}
		
		/// <summary>The FkDomain property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."fk_domain".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public Nullable<uint> FkDomain
		{
			// FkDomain is nullable, so a settings row may belong to no domain; it is also the
			// leading field of the unique index over fk_domain and dkim_selector.
			get { return GetValue<Nullable<uint>>(DomainSmtpFields.FkDomain.Field); }
			set	{ this[DomainSmtpFields.FkDomain.Field] = value; }
		}
		
		/// <summary>The Hostname property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."hostname".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 100.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string Hostname
		{
			// Hostname is limited to 100 characters by the column, matching Maxlength.Hostname.
			get { return GetValue<string>(DomainSmtpFields.Hostname.Field); }
			set	{ this[DomainSmtpFields.Hostname.Field] = value; }
		}
		
		/// <summary>The Port property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."port".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public Nullable<int> Port
		{
			// Port is a nullable int; null means no port is stored, and no range check is done
			// here.
			get { return GetValue<Nullable<int>>(DomainSmtpFields.Port.Field); }
			set	{ this[DomainSmtpFields.Port.Field] = value; }
		}

		/// <summary>
		/// The Account property of the Entity DomainSmtp<br/>
		/// <br/>
		/// </summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."account".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 50.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string Account
		{
			// Account is limited to 50 characters, matching Maxlength.Account.
			get { return GetValue<string>(DomainSmtpFields.Account.Field); }
			set	{ this[DomainSmtpFields.Account.Field] = value; }
		}
		/// <summary>The Password property of the Entity DomainSmtp</summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."password".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 150.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string Password
		{
			// Password is stored as given, up to 150 characters; this entity does no
			// transformation on it.
			get { return GetValue<string>(DomainSmtpFields.Password.Field); }
			set	{ this[DomainSmtpFields.Password.Field] = value; }
		}

		/// <summary>The Ssl property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."ssl".<br/>Table field type characteristics (type, precision, scale, length): TINYINT, 3, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public Nullable<bool> Ssl
		{
			// Ssl maps to a TINYINT column read as a nullable bool, so null is a distinct third
			// state from false.
			get { return GetValue<Nullable<bool>>(DomainSmtpFields.Ssl.Field); }
			set	{ this[DomainSmtpFields.Ssl.Field] = value; }
		}
		
		/// <summary>The AddressFrom property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."address_from".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 254.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string AddressFrom
		{
			// AddressFrom allows 254 characters, matching Maxlength.AddressFrom.
			get { return GetValue<string>(DomainSmtpFields.AddressFrom.Field); }
			set	{ this[DomainSmtpFields.AddressFrom.Field] = value; }
		}
		
		/// <summary>The AddressReplyTo property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."address_reply_to".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 254.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string AddressReplyTo
		{
			// AddressReplyTo allows 254 characters, the same as AddressFrom.
			get { return GetValue<string>(DomainSmtpFields.AddressReplyTo.Field); }
			set	{ this[DomainSmtpFields.AddressReplyTo.Field] = value; }
		}
		
		/// <summary>The AddressFromName property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."address_from_name".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 50.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string AddressFromName
		{
			// AddressFromName is limited to 50 characters and is separate from the address itself.
			get { return GetValue<string>(DomainSmtpFields.AddressFromName.Field); }
			set	{ this[DomainSmtpFields.AddressFromName.Field] = value; }
		}
		
		/// <summary>The AddressReplyToName property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."address_reply_to_name".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 50.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string AddressReplyToName
		{
			// AddressReplyToName is limited to 50 characters.
			get { return GetValue<string>(DomainSmtpFields.AddressReplyToName.Field); }
			set	{ this[DomainSmtpFields.AddressReplyToName.Field] = value; }
		}
		
		/// <summary>The DkimDomain property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."dkim_domain".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 50.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string DkimDomain
		{
			// DkimDomain is limited to 50 characters.
			get { return GetValue<string>(DomainSmtpFields.DkimDomain.Field); }
			set	{ this[DomainSmtpFields.DkimDomain.Field] = value; }
		}
		
		/// <summary>The DkimSelector property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."dkim_selector".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 15.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string DkimSelector
		{
			// DkimSelector is limited to 15 characters; together with FkDomain it must be unique,
			// so one domain cannot reuse a selector.
			get { return GetValue<string>(DomainSmtpFields.DkimSelector.Field); }
			set	{ this[DomainSmtpFields.DkimSelector.Field] = value; }
		}

		/// <summary>
		/// The DkimPrivate property of the Entity DomainSmtp<br/>
		/// <br/>
		/// </summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."dkim_private".<br/>Table field type characteristics (type, precision, scale, length): VARCHAR, 0, 0, 65535.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public string DkimPrivate
		{
			// DkimPrivate can hold up to 65535 characters, the largest length in this table.
			get { return GetValue<string>(DomainSmtpFields.DkimPrivate.Field); }
			set	{ this[DomainSmtpFields.DkimPrivate.Field] = value; }
		}
		/// <summary>The CreatedOn property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."created_on".<br/>Table field type characteristics (type, precision, scale, length): DATETIME, 0, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public Nullable<DateTime> CreatedOn
		{
			// CreatedOn is nullable, and nothing in this class sets it.
			get { return GetValue<Nullable<DateTime>>(DomainSmtpFields.CreatedOn.Field); }
			set	{ this[DomainSmtpFields.CreatedOn.Field] = value; }
		}
		/// <summary>The ModifiedOn property of the Entity DomainSmtp<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_smtp"."modified_on".<br/>Table field type characteristics (type, precision, scale, length): DATETIME, 0, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, unknown</remarks>
		public Nullable<DateTime> ModifiedOn
		{
			// ModifiedOn is the column flagged as the last-modified index in the field class.
			get { return GetValue<Nullable<DateTime>>(DomainSmtpFields.ModifiedOn.Field); }
			set	{ this[DomainSmtpFields.ModifiedOn.Field] = value; }
		}


	}
}
