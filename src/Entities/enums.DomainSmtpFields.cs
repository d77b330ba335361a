/*
 * Lists column positions of the domain SMTP settings entity, numbered 1 to 16. The attribute ties
 * this enum to DomainSmtpFields, so each member names one of its fields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(DomainSmtpFields))]
public enum DomainSmtpFieldIndex
{
    Id = 1,
    FkDomain = 2,
    Hostname = 3,
    Port = 4,
    Account = 5,
    Password = 6,
    Ssl = 7,
    DkimDomain = 8,
    DkimSelector = 9,
    DkimPrivate = 10,
    CreatedOn = 11,
    ModifiedOn = 12,
    AddressFrom = 13,
    AddressReplyTo = 14,
    AddressFromName = 15,
    AddressReplyToName = 16,
}
