/*
 * Input formatter that hands an XML request body to a string action parameter as raw text, without
 * parsing it.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Formatters;

namespace QuaraNo.Cms.Xml;

/// <summary>
/// Example:
///    [HttpPost]
///    [Consumes("application/xml")]
///    public string Post([FromBody] string xmlString)
///    {
///        XmlDocument xmlDoc = new XmlDocument();
///        xmlDoc.LoadXml(xmlString);
///
///        return "who cares?";
///    }
/// </summary>
public class RawXmlBodyInputFormatter : InputFormatter
{

    public RawXmlBodyInputFormatter()
    {
        // Only these two content types select this formatter.
        SupportedMediaTypes.Add("application/xml");
        SupportedMediaTypes.Add("text/xml");
    }

    public async override Task<InputFormatterResult> ReadRequestBodyAsync(InputFormatterContext context)
    {
        var httpContext = context.HttpContext;
        var request = httpContext.Request;

        using (var reader = new StreamReader(request.Body))
        {
            // The whole body is read into memory as text, using StreamReader's default UTF-8
            // decoding with byte-order-mark detection.
            var content = await reader.ReadToEndAsync();
            return await InputFormatterResult.SuccessAsync(content);
        }
    }

    protected override bool CanReadType(System.Type type)
    {
        // Only string parameters qualify, so other bound types fall through to other formatters.
        return type == typeof(string);
    }
}
