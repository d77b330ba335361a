/*
 * Sends one message with a file attachment through the real SMTP path to a throwaway listener on
 * loopback and checks what arrives on the wire. The test stores an SMTP profile for the test
 * domain, makes it the domain default, reads the settings back through the request context,
 * attaches a temporary upload and sends. ReceiveOne runs alongside as a small scripted SMTP
 * server, so it is started before the send and awaited afterwards for the captured AUTH token and
 * DATA text.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using MimeKit;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Smtp;
using QuaraNo.Common.Mail;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Content;

[Collection("Site")]
public class MailTests(TestSite site)
{
    // J51: the domain's default cms_domain_smtp profile (password decrypted), a temp upload attached, sent through the SendMessage extension to a local SMTP endpoint
    [Fact]
    public async Task MailFromTheDomainProfileWithAttachmentIsSent()
    {
        // Port 0 lets the operating system choose a free port; the profile then reads the chosen
        // one back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The server task is already waiting to accept before anything connects, and the later
        // await has a ten-second limit, so a stalled exchange fails the test instead of hanging
        // it.
        var server = Task.Run(() => ReceiveOne(listener));

        using var entityHelper = EntityHelper.Create();
        var profile = new DomainSmtpEntity
        {
            FkDomain = site.Domain.Id, Hostname = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, Ssl = false,
            Account = "mailer",
            AddressFrom = "site@test.local", AddressFromName = "Test Site", AddressReplyTo = "reply@test.local"
        };
        profile.Save(entityHelper);
        // The domain has to point at the profile before Smtp() is called without an id, because
        // that call resolves the domain's default profile.
        site.Domain.FkDefaultSmtp = profile.Id;
        site.Domain.Save(entityHelper);
        using var scope = site.Scope(out var requestContext);
        // The password is encrypted with the request context's key helper, so it can only be set
        // once the scope exists; the second Save stores the ciphertext, and the assertion below
        // passes only if Smtp() decrypts it again.
        profile.Password = requestContext.EncryptedKey().Get("s3cret");
        profile.Save(entityHelper);
        var settings = requestContext.Smtp();
        Assert.Equal(("\"Test Site\" <site@test.local>", "reply@test.local", "mailer", "s3cret"), (settings.AddressFrom, settings.AddressReplyTo, settings.Username, settings.Password));
        // An id that is not a stored profile makes the lookup throw a plain Exception.
        Assert.Throws<Exception>(() => requestContext.Smtp(entityHelper, profile.Id + 1000));

        var path = Path.Combine(site.Root, "uploads", "report.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "attached text");
        using var message = new SmtpMessageModel { To = ["visitor@test.local"], Subject = "Report", BodyText = "See attachment" };
        // The asserts that follow show that the temporary upload becomes a base64 text/plain MIME
        // part carrying the given file name.
        message.Attachments.Add(message.Disposer, TempFileInfoActivity.Create(new FileInfo(path), null, "report.txt", true));
        var part = Assert.IsType<MimePart>(Assert.Single(message.Attachments));
        Assert.Equal(("text/plain", "report.txt", ContentEncoding.Base64), (part.ContentType.MimeType, part.FileName, part.ContentTransferEncoding));

        SmtpSettingsExtension.SendMessage(new MailkitSmtpService(), settings, message);
        var (auth, data) = await server.WaitAsync(TimeSpan.FromSeconds(10));
        // AUTH PLAIN sends base64 of authorization id, user name and password separated by NUL
        // bytes; the empty authorization id gives the leading NUL.
        Assert.Equal("\0mailer\0s3cret", Encoding.UTF8.GetString(System.Convert.FromBase64String(auth)));
        // The DATA text is parsed back into a MIME message, so the subject, sender and decoded
        // attachment can be compared.
        var received = await MimeMessage.LoadAsync(new MemoryStream(Encoding.UTF8.GetBytes(data)));
        Assert.Equal(("Report", "site@test.local"), (received.Subject, received.From.Mailboxes.Single().Address));
        using var content = new MemoryStream();
        // DecodeTo undoes the base64 transfer encoding, giving back the bytes written to the
        // upload.
        Assert.Single(received.Attachments.OfType<MimePart>()).Content.DecodeTo(content);
        Assert.Equal("attached text", Encoding.UTF8.GetString(content.ToArray()));
    }

    /// <summary>A minimal SMTP endpoint for one message: returns the AUTH PLAIN token and the DATA.</summary>
    static async Task<(string Auth, string Data)> ReceiveOne(TcpListener listener)
    {
        // Only one client is accepted, and the listener stops right after, so no second connection
        // is taken.
        using var client = await listener.AcceptTcpClientAsync();
        listener.Stop();
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        // SMTP needs CRLF line endings, and AutoFlush sends each reply at once, because the client
        // waits for it before its next command.
        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        string auth = null, data = null;
        await writer.WriteLineAsync("220 localhost ESMTP");
        // A null line means the client closed the connection, which ends the loop.
        for (string line; (line = await reader.ReadLineAsync()) != null;)
        {
            // The verb is the first space-separated word, upper-cased so any casing matches; for
            // "AUTH PLAIN token" the token is the third word.
            var command = line.Split(' ')[0].ToUpperInvariant();
            // In a multi-line reply "250-" marks a continued line and "250 " the last; the last
            // line advertises AUTH PLAIN.
            if (command == "EHLO") await writer.WriteLineAsync("250-localhost\r\n250 AUTH PLAIN");
            else if (command == "AUTH") { auth = line.Split(' ')[2]; await writer.WriteLineAsync("235 OK"); }
            else if (command == "DATA")
            {
                await writer.WriteLineAsync("354 go on");
                var text = new StringBuilder();
                // A line holding only a dot ends DATA; every other line is kept with its CRLF put
                // back.
                for (string l; (l = await reader.ReadLineAsync()) != ".";) text.Append(l).Append("\r\n");
                data = text.ToString();
                await writer.WriteLineAsync("250 queued");
            }
            else if (command == "QUIT") { await writer.WriteLineAsync("221 bye"); break; }
            else await writer.WriteLineAsync("250 OK");
        }
        // Either value stays null if the client never sent AUTH or DATA.
        return (auth, data);
    }
}
