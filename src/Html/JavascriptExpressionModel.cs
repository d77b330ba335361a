using System.IO;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Razor;
using Newtonsoft.Json;

namespace QuaraNo.Cms.Html;

/// <summary>
/// A piece of client script written into JSON options unquoted, so the client receives a function or expression.
/// </summary>
[JsonConverter(typeof(JavascriptExpressionModelConverter))]
public class JavascriptExpressionModel
{
	static readonly Regex rxScriptTag = new Regex(@"^\s*<script[^>]*>|</script>\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

	public string Expression { get; set; }

	public static JavascriptExpressionModel Create(string expression) => new JavascriptExpressionModel { Expression = expression };

	/// <summary>
	/// Renders the Razor template and drops the surrounding script tag that templates carry for editor support.
	/// </summary>
	public static JavascriptExpressionModel Create(Func<dynamic, HelperResult> template)
	{
		using var writer = new StringWriter();
		template(null).WriteTo(writer, HtmlEncoder.Default);
		return Create(rxScriptTag.Replace(writer.ToString(), "").Trim());
	}

	public override string ToString() => Expression;
}

public class JavascriptExpressionModelConverter : JsonConverter<JavascriptExpressionModel>
{
	public override bool CanRead => false;

	public override void WriteJson(JsonWriter writer, JavascriptExpressionModel value, JsonSerializer serializer)
	{
		if (string.IsNullOrEmpty(value?.Expression)) writer.WriteNull();
		else writer.WriteRawValue(value.Expression);
	}

	public override JavascriptExpressionModel ReadJson(JsonReader reader, Type objectType, JavascriptExpressionModel existingValue, bool hasExistingValue, JsonSerializer serializer) => throw new NotSupportedException();
}
