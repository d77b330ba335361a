/*
 * Attaches a temporary file to a MimeKit attachment collection as a base64-encoded attachment part
 * named after the file.
 */
using QuaraNo.Common.Mail;
using QuaraNo.Common.Mimetypes;

namespace MimeKit;

public static class BodyBuilderExtensions
{
    public static void Add(this AttachmentCollection attachments, ObjectDisposer disposer, QuaraNo.Cms.Activities.TempFileInfoActivity tempFile)
    {
        // Uses the octet-stream type when no file type is known; the opened read stream goes
        // through disposer.Add, and its result becomes the part's content.
        var mimepart = new MimePart(tempFile.FileType != null ? tempFile.FileType.Mimetype : Application.OctetStream.Mimetype)
        {
            Content = new MimeContent(disposer.Add(System.IO.File.OpenRead(tempFile.TemporaryFile.FullName)), ContentEncoding.Default),
            ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
            ContentTransferEncoding = ContentEncoding.Base64,
            FileName = tempFile.Filename,
        };
        attachments.Add(mimepart);
    }

}
