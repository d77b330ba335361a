// Stands in for the missing QuaraNo.Common library: SMTP settings and sending with MailKit/MimeKit.
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Cryptography;

namespace QuaraNo.Common.Mail;

public class SmtpSettings
{
    public static SmtpSettings Create() => new();
    public string Hostname { get; set; }
    public int Port { get; set; } = 25;
    public bool UseSSL { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    /// <summary>"Name &lt;address&gt;" or a bare address.</summary>
    public string AddressFrom { get; set; }
    public string AddressReplyTo { get; set; }
    public string DkimDomain { get; set; }
    public string DkimSelector { get; set; }
    /// <summary>PEM private key; DKIM signing happens when domain, selector and key are set.</summary>
    public string DkimPrivateKey { get; set; }
}

/// <summary>A message to send; attach with <c>Attachments.Add(Disposer, …)</c>, the streams are closed on Dispose.</summary>
public class SmtpMessageModel : IDisposable
{
    /// <summary>Recipients, each "Name &lt;address&gt;" or a bare address.</summary>
    public List<string> To { get; set; } = [];
    public List<string> Cc { get; set; } = [];
    public List<string> Bcc { get; set; } = [];
    public string Subject { get; set; }
    public string BodyHtml { get; set; }
    public string BodyText { get; set; }
    public AttachmentCollection Attachments { get; } = new();
    public ObjectDisposer Disposer { get; } = new();
    public void Dispose() => Disposer.Dispose();
}

public interface ISmtpService
{
    /// <summary>Sends; returns the server's response text.</summary>
    string SendMessage(SmtpSettings settings, string to, string subject, string bodyHtml, string bodyText);
    string SendMessage(SmtpSettings settings, SmtpMessageModel message);
}

public class MailkitSmtpService : ISmtpService
{
    public static MailboxAddress SafeAddress(string address)
    {
        if (string.IsNullOrWhiteSpace(address)) return null;
        try { return MailboxAddress.Parse(address.Trim()); } catch (ParseException) { return null; }
    }

    public static MailboxAddress SafeAddress(string name, string address)
    {
        var mailbox = SafeAddress(address);
        if (mailbox != null && !string.IsNullOrWhiteSpace(name)) mailbox.Name = name.Trim();
        return mailbox;
    }

    public virtual string SendMessage(SmtpSettings settings, string to, string subject, string bodyHtml, string bodyText)
    {
        using var message = new SmtpMessageModel { To = [to], Subject = subject, BodyHtml = bodyHtml, BodyText = bodyText };
        return SendMessage(settings, message);
    }

    public virtual string SendMessage(SmtpSettings settings, SmtpMessageModel model)
    {
        var message = CreateMessage(settings, model);
        using var client = new SmtpClient();
        client.Connect(settings.Hostname, settings.Port, settings.UseSSL ? (settings.Port == 465 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls) : SecureSocketOptions.StartTlsWhenAvailable);
        if (!string.IsNullOrEmpty(settings.Username)) client.Authenticate(settings.Username, settings.Password ?? "");
        var response = client.Send(message);
        client.Disconnect(true);
        return response;
    }

    /// <summary>Builds the MIME message (DKIM-signed when the settings carry a key).</summary>
    public virtual MimeMessage CreateMessage(SmtpSettings settings, SmtpMessageModel model)
    {
        var from = SafeAddress(settings.AddressFrom) ?? throw new ArgumentException("No valid sender address", nameof(settings));
        var message = new MimeMessage { Subject = model.Subject ?? "" };
        message.From.Add(from);
        if (SafeAddress(settings.AddressReplyTo) is { } replyTo) message.ReplyTo.Add(replyTo);
        void AddAll(InternetAddressList list, List<string> addresses) { foreach (var a in addresses ?? []) if (SafeAddress(a) is { } m) list.Add(m); }
        AddAll(message.To, model.To); AddAll(message.Cc, model.Cc); AddAll(message.Bcc, model.Bcc);
        if (message.To.Count + message.Cc.Count + message.Bcc.Count == 0) throw new ArgumentException("No valid recipient address", nameof(model));
        var body = new BodyBuilder { HtmlBody = model.BodyHtml, TextBody = model.BodyText };
        foreach (var attachment in model.Attachments) body.Attachments.Add(attachment);
        message.Body = body.ToMessageBody();
        if (!string.IsNullOrEmpty(settings.DkimDomain) && !string.IsNullOrEmpty(settings.DkimSelector) && !string.IsNullOrEmpty(settings.DkimPrivateKey))
        {
            using var key = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(settings.DkimPrivateKey));
            var signer = new DkimSigner(key, settings.DkimDomain, settings.DkimSelector) { HeaderCanonicalizationAlgorithm = DkimCanonicalizationAlgorithm.Relaxed, BodyCanonicalizationAlgorithm = DkimCanonicalizationAlgorithm.Relaxed };
            message.Prepare(EncodingConstraint.SevenBit);
            signer.Sign(message, [HeaderId.From, HeaderId.To, HeaderId.Subject, HeaderId.Date, HeaderId.MessageId]);
        }
        return message;
    }
}

/// <summary>Collects disposables (e.g. attachment streams) and disposes them all at once.</summary>
public class ObjectDisposer : IDisposable
{
    readonly List<IDisposable> items = [];
    public T Add<T>(T item) where T : IDisposable { if (item != null) lock (items) items.Add(item); return item; }
    public void Dispose()
    {
        lock (items) { foreach (var item in items) item.Dispose(); items.Clear(); }
    }
}
