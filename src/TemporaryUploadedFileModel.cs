using QuaraNo.Cms.Common;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms;

/// <summary>
/// A temporary upload as returned to the client: key, name, type, thumbnail and state. The server
/// file itself is not serialized.
/// </summary>
public class TemporaryUploadedFileModel : TemporaryFile
{
	public string? TempFileKey { get; set; }
	public string? Filename { get; set; }
	public string? Mimetype { get; set; }
	[Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
	public FileInfo File { get; set; }
	public TemporaryUploadedFileStatus State { get; set; }
	[Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
	public FileType filetype { get; set; }
	public string Thumbnail { get; set; }
}
