/*
 * Gives the encoding for form view data: Base64 (0) or Url.
 */
namespace QuaraNo.Cms.Html;

public enum FormViewEncoding
{
	Base64 = 0,
	Url = 1
}
