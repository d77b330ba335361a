// Stands in for the missing QuaraNo.Common library: known file types, MIME detection from extension and first bytes.
using Microsoft.Extensions.Configuration;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Common.Mimetypes;

/// <summary>One value per known FileType; the numbers are persisted and used as lock keys, keep them stable.</summary>
public enum eMimeType
{
    Unknown = 0, ApplicationOctetStream = 1, ApplicationPdf = 2, ApplicationZip = 3, ApplicationJson = 4, ApplicationXml = 5,
    ApplicationMsWord = 6, ApplicationWordOpenXml = 7, ApplicationMsExcel = 8, ApplicationExcelOpenXml = 9,
    ApplicationMsPowerpoint = 10, ApplicationPowerpointOpenXml = 11, ApplicationJavascript = 12,
    TextPlain = 20, TextHtml = 21, TextCss = 22, TextCsv = 23, TextCalendar = 24, TextMarkdown = 25,
    ImageJpeg = 40, ImagePng = 41, ImageGif = 42, ImageWebP = 43, ImageHeic = 44, ImageIcon = 45, ImageBmp = 46, ImageTiff = 47, ImageSvg = 48, ImageAvif = 49,
    AudioMpeg = 60, AudioWav = 61, AudioOgg = 62, VideoMp4 = 70, VideoWebM = 71, VideoQuickTime = 72,
    FontWoff = 80, FontWoff2 = 81, FontTtf = 82,
}

/// <summary>Shape of the tables a spreadsheet-like type holds.</summary>
public class DataTableInfo
{
    public bool Multiple { get; init; }
    public bool HasSchema { get; init; }
}

/// <summary>A known file type; one shared instance per type (compare by reference).</summary>
public class FileType
{
    internal FileType(eMimeType type, string mimetype, params string[] extensions)
    {
        eMimeType = type; Mimetype = mimetype; Extensions = extensions;
    }
    public eMimeType eMimeType { get; }
    public string Mimetype { get; }
    /// <summary>Extensions without dot; the first is the default.</summary>
    public IList<string> Extensions { get; }
    /// <summary>Icon shown instead of the file for non-images; none are shipped, so null.</summary>
    public FileInfo DefaultThumbnail { get; }
    public bool Tables => DataTable != null;
    public DataTableInfo DataTable { get; init; }
    public override string ToString() => Mimetype;
    public static implicit operator string(FileType fileType) => fileType?.Mimetype;
}

public static class Image
{
    public static readonly FileType Jpg = new(eMimeType.ImageJpeg, "image/jpeg", "jpg", "jpeg", "jpe", "jfif");
    public static readonly FileType Png = new(eMimeType.ImagePng, "image/png", "png");
    public static readonly FileType Gif = new(eMimeType.ImageGif, "image/gif", "gif");
    public static readonly FileType WebP = new(eMimeType.ImageWebP, "image/webp", "webp");
    public static readonly FileType Heic = new(eMimeType.ImageHeic, "image/heic", "heic", "heif");
    public static readonly FileType Icon = new(eMimeType.ImageIcon, "image/x-icon", "ico");
    public static readonly FileType Bmp = new(eMimeType.ImageBmp, "image/bmp", "bmp");
    public static readonly FileType Tiff = new(eMimeType.ImageTiff, "image/tiff", "tif", "tiff");
    public static readonly FileType Avif = new(eMimeType.ImageAvif, "image/avif", "avif");
    public static readonly FileType Svg = new(eMimeType.ImageSvg, "image/svg+xml", "svg");
    /// <summary>All raster image types.</summary>
    public static List<FileType> List { get; } = [Jpg, Png, Gif, WebP, Heic, Icon, Bmp, Tiff, Avif];
}

public static class Application
{
    public static readonly FileType OctetStream = new(eMimeType.ApplicationOctetStream, "application/octet-stream", "bin");
    public static readonly FileType PDF = new(eMimeType.ApplicationPdf, "application/pdf", "pdf");
    public static readonly FileType Zip = new(eMimeType.ApplicationZip, "application/zip", "zip");
    public static readonly FileType Json = new(eMimeType.ApplicationJson, "application/json", "json");
    public static readonly FileType Xml = new(eMimeType.ApplicationXml, "application/xml", "xml");
    public static readonly FileType Javascript = new(eMimeType.ApplicationJavascript, "application/javascript", "js", "mjs");
    public static readonly FileType MsWord = new(eMimeType.ApplicationMsWord, "application/msword", "doc");
    public static readonly FileType WordOpenXml = new(eMimeType.ApplicationWordOpenXml, "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "docx");
    public static readonly FileType MsExcel = new(eMimeType.ApplicationMsExcel, "application/vnd.ms-excel", "xls") { DataTable = new() { Multiple = true } };
    public static readonly FileType ExcelOpenXml = new(eMimeType.ApplicationExcelOpenXml, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx") { DataTable = new() { Multiple = true } };
    public static readonly FileType MsPowerpoint = new(eMimeType.ApplicationMsPowerpoint, "application/vnd.ms-powerpoint", "ppt");
    public static readonly FileType PowerpointOpenXml = new(eMimeType.ApplicationPowerpointOpenXml, "application/vnd.openxmlformats-officedocument.presentationml.presentation", "pptx");
}

/// <summary>Looks file types up by MIME string, eMimeType, extension or the file's first bytes.</summary>
public class MimetypeDetectionHelper
{
    static readonly List<FileType> All =
    [
        .. Image.List, Image.Svg,
        Application.OctetStream, Application.PDF, Application.Zip, Application.Json, Application.Xml, Application.Javascript,
        Application.MsWord, Application.WordOpenXml, Application.MsExcel, Application.ExcelOpenXml, Application.MsPowerpoint, Application.PowerpointOpenXml,
        new(eMimeType.TextPlain, "text/plain", "txt", "log", "text"), new(eMimeType.TextHtml, "text/html", "html", "htm"),
        new(eMimeType.TextCss, "text/css", "css"), new(eMimeType.TextCsv, "text/csv", "csv") { DataTable = new() { HasSchema = true } },
        new(eMimeType.TextCalendar, "text/calendar", "ics"), new(eMimeType.TextMarkdown, "text/markdown", "md", "markdown"),
        new(eMimeType.AudioMpeg, "audio/mpeg", "mp3"), new(eMimeType.AudioWav, "audio/wav", "wav"), new(eMimeType.AudioOgg, "audio/ogg", "ogg", "oga"),
        new(eMimeType.VideoMp4, "video/mp4", "mp4", "m4v"), new(eMimeType.VideoWebM, "video/webm", "webm"), new(eMimeType.VideoQuickTime, "video/quicktime", "mov"),
        new(eMimeType.FontWoff, "font/woff", "woff"), new(eMimeType.FontWoff2, "font/woff2", "woff2"), new(eMimeType.FontTtf, "font/ttf", "ttf"),
    ];
    static readonly Dictionary<string, FileType> Aliases = new(StringComparer.OrdinalIgnoreCase)
    {
        ["image/jpg"] = Image.Jpg, ["image/pjpeg"] = Image.Jpg, ["image/vnd.microsoft.icon"] = Image.Icon, ["image/heif"] = Image.Heic,
        ["image/x-png"] = Image.Png, ["image/x-ms-bmp"] = Image.Bmp, ["application/x-pdf"] = Application.PDF, ["text/xml"] = Application.Xml,
        ["text/javascript"] = Application.Javascript, ["application/x-zip-compressed"] = Application.Zip, ["audio/mp3"] = All.First(f => f.eMimeType == eMimeType.AudioMpeg),
    };

    /// <summary>Detects the type from the first bytes, else from the extension; null if unknown.</summary>
    public virtual FileType FindMimetype(FileInfo file)
    {
        if (file == null) return null;
        var byExtension = FindByExtension(file.Extension);
        var head = new byte[32];
        int n = 0;
        try
        {
            if (file.Exists)
                using (var s = file.OpenRead()) { int r; while (n < head.Length && (r = s.Read(head, n, head.Length - n)) > 0) n += r; }
        }
        catch (IOException) { } catch (UnauthorizedAccessException) { }
        return FromSignature(head[..n], byExtension) ?? byExtension;
    }

    static FileType FromSignature(byte[] b, FileType byExtension)
    {
        bool At(int offset, string ascii) => b.Length >= offset + ascii.Length && b.AsSpan(offset, ascii.Length).SequenceEqual(System.Text.Encoding.ASCII.GetBytes(ascii));
        bool Bytes(params byte[] sig) => b.AsSpan().StartsWith(sig);
        if (Bytes(0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A)) return Image.Png;
        if (Bytes(0xFF, 0xD8, 0xFF)) return Image.Jpg;
        if (At(0, "GIF87a") || At(0, "GIF89a")) return Image.Gif;
        if (At(0, "%PDF-")) return Application.PDF;
        if (At(0, "RIFF") && At(8, "WEBP")) return Image.WebP;
        if (At(0, "RIFF") && At(8, "WAVE")) return ByType(eMimeType.AudioWav);
        if (At(4, "ftyp"))
        {
            if (At(8, "heic") || At(8, "heix") || At(8, "mif1") || At(8, "msf1") || At(8, "hevc")) return Image.Heic;
            if (At(8, "avif")) return Image.Avif;
            if (At(8, "qt  ")) return ByType(eMimeType.VideoQuickTime);
            return ByType(eMimeType.VideoMp4);
        }
        if (Bytes(0x00, 0x00, 0x01, 0x00)) return Image.Icon;
        if (At(0, "BM") && b.Length >= 10 && b[6] == 0 && b[7] == 0 && b[8] == 0 && b[9] == 0) return Image.Bmp;
        if (Bytes(0x49, 0x49, 0x2A, 0x00) || Bytes(0x4D, 0x4D, 0x00, 0x2A)) return Image.Tiff;
        if (Bytes(0x1A, 0x45, 0xDF, 0xA3)) return ByType(eMimeType.VideoWebM);
        if (At(0, "OggS")) return ByType(eMimeType.AudioOgg);
        if (At(0, "ID3") || Bytes(0xFF, 0xFB)) return ByType(eMimeType.AudioMpeg);
        if (At(0, "wOFF")) return ByType(eMimeType.FontWoff);
        if (At(0, "wOF2")) return ByType(eMimeType.FontWoff2);
        // Office Open XML and other zip containers: trust the extension when it names one
        if (Bytes(0x50, 0x4B, 0x03, 0x04)) return byExtension is { } z && (z.Extensions[0].EndsWith('x') || z == Application.Zip) ? z : Application.Zip;
        if (Bytes(0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1)) return byExtension is { } o && (o == Application.MsWord || o == Application.MsExcel || o == Application.MsPowerpoint) ? o : Application.OctetStream;
        var text = System.Text.Encoding.UTF8.GetString(b).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
        if (text.StartsWith("<svg", StringComparison.OrdinalIgnoreCase)) return Image.Svg;
        return null;
    }

    static FileType ByType(eMimeType type) => All.FirstOrDefault(f => f.eMimeType == type);

    /// <summary>Known type for an extension (with or without dot), else null.</summary>
    public virtual FileType FindByExtension(string extension)
    {
        var ext = extension?.TrimStart('.');
        if (string.IsNullOrEmpty(ext)) return null;
        return All.FirstOrDefault(f => f.Extensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
            ?? FindMimetypeItem(MimeKit.MimeTypes.GetMimeType("x." + ext));
    }

    /// <summary>Lookup by MIME string (parameters like "; charset=" are ignored); null if unknown.</summary>
    public virtual FileType FindMimetypeItem(string mimetype)
    {
        var m = mimetype?.Split(';')[0].Trim();
        if (string.IsNullOrEmpty(m)) return null;
        return All.FirstOrDefault(f => string.Equals(f.Mimetype, m, StringComparison.OrdinalIgnoreCase)) ?? Aliases.GetValueOrDefault(m);
    }

    public virtual FileType FindMimetypeItem(eMimeType mimetype) => ByType(mimetype);
}

/// <summary>Settings of the MIME detection; the detection needs none, so it only binds the configuration.</summary>
public class MimetypeSettingsHelper : SettingsHelperBase
{
    public MimetypeSettingsHelper(IConfiguration configuration) : base(configuration) { }
}
