using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using QuaraNo.Cms.Nodes;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TagHelpers;


/// <summary>
/// Caches rendered child content per page node and tag across all requests, in the application's CmsHtmlCacheContainer.
/// </summary>
[HtmlTargetElement("cms-cache")]
public class CmsCacheTagHelper : TagHelper
{
    private readonly ConcurrentDictionary<string, CacheMethodOutput<string>> _cache;

    public CmsCacheTagHelper(CmsHtmlCacheContainer cacheContainer)
    {
        _cache = cacheContainer.Cache;
    }

    [HtmlAttributeName("EntityFields")]
    public List<iEntityField> EntityFields { get; set; }

    [HtmlAttributeName("Timeout")]
    public uint? Timeout { get; set; }

    [HtmlAttributeName("Node")]
    public SiteNode Node { get; set; }

    private string _uniqueId;

    public override void Process(TagHelperContext context, TagHelperOutput output)
    {
        // An empty tag name drops the cms-cache element itself and emits only its content.
        output.TagName = string.Empty;
        _uniqueId = context.UniqueId;

        // Without a node id there is no cache key, so content is rendered every time.
        if (Node?.Id == null)
        {
            output.Content.SetHtmlContent(RenderContent(output));
            return;
        }

        output.Content.SetHtmlContent(GetOrCreateCacheContent(output, Node));
    }

    protected string GetOrCreateCacheContent(TagHelperOutput output, SiteNode node)
    {
        // The key combines the node id with the tag's unique id, so each cms-cache block on a page
        // keeps its own entry with its own dependencies and timeout.
        var hashKey = node.Id.ToString() + "_" + _uniqueId;

        var cacheValue = _cache.GetOrAdd(hashKey, (hash) => {

            return new CacheMethodOutput<string>()
            {
                Dependencies = EntityFields,
                TimeoutSeconds = Timeout
            };
        });
        var content = cacheValue.GetObject(() =>
        {
            return RenderContent(output);
        });
        return content;
    }

    /// <summary>
    /// Blocks on the async child content; it runs synchronously inside Process.
    /// </summary>
    public string RenderContent(TagHelperOutput output)
    {
        return output.GetChildContentAsync().Result.GetContent();
    }
}
