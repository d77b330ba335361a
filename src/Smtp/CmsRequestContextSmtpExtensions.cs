/*
 * Turns a stored SMTP profile into SmtpSettings for the current request. Every overload ends in
 * Smtp(requestContext, profile): the others first look up the domain's default profile or one by
 * key and throw a plain Exception when none is found, and that last overload decrypts the password
 * and copies the profile fields across.
 */
using System;
using Microsoft.Extensions.Logging;
using QuaraNo.Common.Mail;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Smtp;

public static class CmsRequestContextSmtpExtensions
{
    public static SmtpSettings Smtp(this CmsRequestContext requestContext)
    {
        var profile = requestContext.Domain.GetDefaultSmtpProfile();

        if(profile == null)
        {
            throw new Exception("No smtp profile available");
        }

        return requestContext.Smtp(profile);
    }

    public static SmtpSettings Smtp(this CmsRequestContext requestContext, EntityHelper entityHelper)
    {
        var profile = requestContext.Domain.GetDefaultSmtpProfile(entityHelper);

        if (profile == null)
        {
            throw new Exception("No smtp profile available");
        }

        return requestContext.Smtp(profile);
    }

    public static SmtpSettings Smtp(this CmsRequestContext requestContext, uint? fkDomainSmtpProfile)
    {
        // The helper is disposed only after the settings are filled, because the final overload
        // copies each value it needs.
        using (var h = EntityHelper.Create())
        {
            return requestContext.Smtp(h, fkDomainSmtpProfile);
        }
    }

    public static SmtpSettings Smtp(this CmsRequestContext requestContext, EntityHelper entityhelper, uint? fkDomainSmtpProfile)
    {
        var profile = requestContext.Domain.GetSmtpProfile(entityhelper, fkDomainSmtpProfile);

        if (profile == null)
        {
            throw new Exception("No smtp profile available");
        }

        return requestContext.Smtp(profile);
    }

    public static SmtpSettings Smtp(this CmsRequestContext requestContext, SmtpProfile profile)
    {
        string password = null;
        
        try
        {
            // A null stored password stays null; a decryption failure is caught below.
            password = profile.Password != null ? requestContext.EncryptedKey().Retrieve(profile.Password) : null;
        }
        catch{

            var logger = requestContext.GetService<ILogger<SmtpProfile>>();

            logger?.LogWarning("Can't decode smtp password for account " + profile.Account);


            // After a logged decode failure the settings carry the literal text "null" as the
            // password rather than a null reference.
            password = "null";
        }

        var settings = SmtpSettings.Create();
        
        // MailAddress throws FormatException for a malformed address; its ToString puts a given
        // display name in quotes before the address in angle brackets.
        settings.AddressFrom = !string.IsNullOrEmpty(profile.AddressFrom) ? new System.Net.Mail.MailAddress(profile.AddressFrom, profile.AddressFromName).ToString() : null;
        settings.AddressReplyTo = !string.IsNullOrEmpty(profile.AddressReplyTo) ? new System.Net.Mail.MailAddress(profile.AddressReplyTo, profile.AddressReplyToName).ToString() : null;
        settings.DkimDomain = profile.DkimDomain;
        settings.DkimPrivateKey = profile.DkimPrivateKey;
        settings.DkimSelector = profile.DkimSelector;
        settings.Hostname = profile.Hostname;
        settings.Password = password;
        // A missing port falls back to 25 and a missing Ssl flag to false.
        settings.Port = profile.Port.GetValueOrDefault(25);
        settings.Username = profile.Account;
        settings.UseSSL = profile.Ssl.GetValueOrDefault();

        return settings;
    }
}
