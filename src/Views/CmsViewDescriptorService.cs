/*
 * Lists the application's compiled Razor views from the ApplicationPartManager's ViewsFeature and
 * caches them as a dictionary keyed by relative path until ForceUpdate is called.
 * ViewsDescriptionCache<T> builds a one-time path-to-attribute lookup from that list.
 */
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using QuaraNo.Common.Caching;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Views;


public class CmsViewDescriptorService : ICmsViewDescriptorService, ICacheControl
{
    public readonly ApplicationPartManager ApplicationPartManager;
    protected virtual CacheMethodOutput<Dictionary<string, ViewDescriptionModel>> _cache { get; } = new CacheMethodOutput<Dictionary<string, ViewDescriptionModel>>();

    public CmsViewDescriptorService(ApplicationPartManager applicationPartManager)
    {
        ApplicationPartManager = applicationPartManager;
    }

    public virtual void ForceUpdate()
    {
        _cache.ForceUpdate();
    }

    public virtual bool ViewExists(string view)
    {
        // Keys have no leading '~', so "~/Views/A.cshtml" and "/Views/A.cshtml" both match.
        return GetCachedAllCompiledViews().ContainsKey(view.StartsWith('~') ? view.Substring(1) : view);
    }
    public virtual List<ViewDescriptionModel> GetAllCompiledViews()
    {
        return GetCachedAllCompiledViews().Select(v => v.Value).ToList();
    }

    public virtual Dictionary<string, ViewDescriptionModel> GetCachedAllCompiledViews()
    {
        return _cache.GetObject(() =>
        {
            var feature = new ViewsFeature();
            ApplicationPartManager.PopulateFeature(feature);
            return feature.ViewDescriptors.Select(m => new ViewDescriptionModel()
            {
                Path = m.RelativePath,
                ModelType = m.Type.GetProperty("Html")?.PropertyType.GenericTypeArguments.FirstOrDefault(),
                Attributes = m.Item.Type.GetCustomAttributes(false),
            }).GroupBy(g => g.Path).ToDictionary(k => k.Key, v => v.First());
        });
    }
}

public class ViewsDescriptionCache<T> where T : Attribute
{
    public readonly Dictionary<string, T> Cache;

    public ViewsDescriptionCache(ICmsViewDescriptorService cmsViewDescriptorService)
    {
        // Snapshot taken at construction: views without a T attribute are left out, and only the
        // first T attribute of each view is kept.
        Cache = cmsViewDescriptorService.GetAllCompiledViews().Where(v => v.Attributes?.Any(a => a is T) ?? false).ToDictionary(k => k.Path, v => (T)v.Attributes.First(a => a is T));
    }

    public virtual T GetByPath(string viewPath)
    {
        // Returns default (null for reference types) for unknown paths instead of throwing.
        return Cache.GetValueOrDefault(viewPath.StartsWith('~') ? viewPath.Substring(1) : viewPath);
    }
}
