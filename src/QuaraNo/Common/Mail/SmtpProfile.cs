/*
 * Holds one SMTP account's settings, each property tied to a domain SMTP field through its
 * attribute, together with small extensions that expose address parsing and sending on settings
 * and service objects. The SafeAddress extensions ignore the settings instance and forward to
 * MailkitSmtpService, while the SendMessage extensions pass their arguments straight on to the
 * service. Whether a profile is the default comes either from an explicitly assigned value or from
 * comparing its Id with a foreign key mapped as a domain field.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using MimeKit;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Mail;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Common.Mail;

public static class SmtpSettingsExtension
{
    public static MailboxAddress? SafeAddress(this SmtpSettings smtpSettings, string? address)
    {
        return MailkitSmtpService.SafeAddress(address);
    }

    public static MailboxAddress? SafeAddress(this SmtpSettings smtpSettings, string? name, string? address)
    {
        return MailkitSmtpService.SafeAddress(name, address);
    }

    public static string SendMessage(this ISmtpService smtp, SmtpSettings smtpSettings, string to, string subject, string bodyHtml, string bodyText)
    {
        return smtp.SendMessage(smtpSettings, to, subject, bodyHtml, bodyText);
    }

    public static string SendMessage(this ISmtpService smtp, SmtpSettings smtpSettings, SmtpMessageModel msg)
    {
        return smtp.SendMessage(smtpSettings, msg);
    }

}
public class SmtpProfile
{
    [EntityProjector(primaryKey: true)]
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Id)]
    public uint? Id { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Hostname)]
    [Required]
    public string Hostname { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Ssl)]
    public bool? Ssl { get; set; }

    /// <summary>
    /// Email From filed name<br/>
    /// Example: Company&lt;br /&gt;
    /// </summary>
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.AddressFromName)]
    public string? AddressFromName { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.AddressFrom)]
    [EmailAddress]
    public string? AddressFrom { get; set; }

    /// <summary>
    /// Email ReplyTo filed name<br/>
    /// Example: Company&lt;br /&gt;
    /// </summary>
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.AddressReplyToName)]
    public string? AddressReplyToName { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.AddressReplyTo)]
    [EmailAddress]
    public string? AddressReplyTo { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Account)]
    public string Account { get; set; }

    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Password)]

    public string Password { get; set; }
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.DkimDomain)]
    public string? DkimDomain { get; set; }
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.DkimSelector)]
    public string? DkimSelector { get; set; }
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.DkimPrivate)]

    public string? DkimPrivateKey { get; set; }

    private bool? _Default { get; set; }
    /// <summary>
    /// An assigned value wins; with none, the profile is default only when Id is set and equals
    /// FkDefaultSmtp, e.g. Id 3 and FkDefaultSmtp 3 give true, while Id null gives false. Assigning
    /// null returns to the computed value.
    /// </summary>
    public bool? Default
    {
        get
        {
            return _Default ?? ((Id != null) && (FkDefaultSmtp == Id));
        }
        set { _Default = value; }
    }

    /// <summary>
    /// BindNever and IgnoreDataMember keep this value out of model binding and data-contract
    /// serialization.
    /// </summary>
    [BindNever]
    [IgnoreDataMember]
    [DomainField(Cms.Entities.DomainFieldIndex.FkDefaultSmtp)]
    public virtual uint? FkDefaultSmtp { get; set; } = null;

    /// <summary>
    /// Starts at 25 for a new instance; null is allowed.
    /// </summary>
    [DomainSmtpField(Cms.Entities.DomainSmtpFieldIndex.Port)]
    public int? Port { get; set; } = 25;
}
