/*
 * Attribute that ties a property to one column of the DomainSmtp entity. The constructor records a
 * DomainSmtpFieldIndex, and the Field getter translates it on every read into the static field
 * object held by DomainSmtpFields. The switch covers all sixteen columns of DomainSmtpEntity, and
 * several attributes may sit on the same property.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Attributes of Fields </summary>
	[System.AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DomainSmtpFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary> Field Index </summary>
		public DomainSmtpFieldIndex FieldIndex { get; set; }

		/// <summary>Constructor</summary>
		public DomainSmtpFieldAttribute(DomainSmtpFieldIndex field) 
		{
			// FieldIndex has a public setter, so the mapped field can change after construction,
			// and Field always reflects the current value.
			this.FieldIndex= field;
		}
	/// <summary>Gets the Field Object </summary>
	public override QuaraNo.Orm.Entities.iEntityField Field { get { 	switch (FieldIndex) 	{
				case DomainSmtpFieldIndex.Id:
					return DomainSmtpFields.Id;
				case DomainSmtpFieldIndex.FkDomain:
					return DomainSmtpFields.FkDomain;
				case DomainSmtpFieldIndex.Hostname:
					return DomainSmtpFields.Hostname;
				case DomainSmtpFieldIndex.Port:
					return DomainSmtpFields.Port;
				case DomainSmtpFieldIndex.Account:
					return DomainSmtpFields.Account;
				case DomainSmtpFieldIndex.Password:
					return DomainSmtpFields.Password;
				case DomainSmtpFieldIndex.Ssl:
					return DomainSmtpFields.Ssl;
				case DomainSmtpFieldIndex.AddressFrom:
					return DomainSmtpFields.AddressFrom;
				case DomainSmtpFieldIndex.AddressReplyTo:
					return DomainSmtpFields.AddressReplyTo;
				case DomainSmtpFieldIndex.AddressFromName:
					return DomainSmtpFields.AddressFromName;
				case DomainSmtpFieldIndex.AddressReplyToName:
					return DomainSmtpFields.AddressReplyToName;
				case DomainSmtpFieldIndex.DkimDomain:
					return DomainSmtpFields.DkimDomain;
				case DomainSmtpFieldIndex.DkimSelector:
					return DomainSmtpFields.DkimSelector;
				case DomainSmtpFieldIndex.DkimPrivate:
					return DomainSmtpFields.DkimPrivate;
				case DomainSmtpFieldIndex.CreatedOn:
					return DomainSmtpFields.CreatedOn;
				case DomainSmtpFieldIndex.ModifiedOn:
					return DomainSmtpFields.ModifiedOn;
			// Any index outside the sixteen cases returns null, so callers of Field must handle a
			// missing mapping.
			default:
					return null;
			}
			}
		}
	}
}
