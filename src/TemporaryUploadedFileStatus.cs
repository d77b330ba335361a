/*
 * Temporary upload outcome; Ok is zero and therefore the default.
 */
namespace QuaraNo.Cms;

public enum TemporaryUploadedFileStatus
{
	Ok,
	Failed,
	InvalidMimetype,
	Empty
}
