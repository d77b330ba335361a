/*
 * Renders the children of a literal element without the wrapper tag, reading the child content
 * unencoded so it is emitted exactly as written.
 */
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace QuaraNo.Cms.TagHelpers;


[HtmlTargetElement("literal")]
public class LiteralTagHelper : TagHelper
{
    public override async Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
    {
        await base.ProcessAsync(context, output);

        var content = (await output.GetChildContentAsync(NullHtmlEncoder.Default)).GetContent(NullHtmlEncoder.Default);
        // With empty children the output is left unchanged, so the literal tag itself stays in
        // place.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        output.TagName = null;
        output.Content.SetHtmlContent(content);
    }
}
