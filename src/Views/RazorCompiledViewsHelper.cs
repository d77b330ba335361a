/*
 * Maps a compiled Razor view type to its view path and form id, both taken from the
 * RazorCompiledItemMetadata entry keyed "Identifier", and caches the result per type for the life
 * of the process.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using Microsoft.AspNetCore.Razor.Hosting;
using QuaraNo.Cms.Html;

namespace QuaraNo.Cms.Views;

public class RazorCompiledViewsHelper
{
    public class CompiledViewModel
    {
        public Type? CompileViewType { get; set; }
        public string? ViewPath { get; set; }
        public string? FormID { get; set; }
    }
    /// <summary>
    /// Types without that metadata are cached as null too, so they are not scanned again.
    /// </summary>
    protected static ConcurrentDictionary<Type, CompiledViewModel?> _cacheViewsIdentifier = new ConcurrentDictionary<Type, CompiledViewModel?>();

    public static string? GetViewPath<T>()
    {
        return GetViewDetails(typeof(T))?.ViewPath;
    }

    public static string? GetViewPath(Type compiledViewType)
    {
        return GetViewDetails(compiledViewType)?.ViewPath;
    }

    public static string? GetViewIdentifier<T>()
    {
        return GetViewIdentifier(typeof(T));
    }
    public static string? GetViewIdentifier(Type compiledViewType)
    {
        return GetViewDetails(compiledViewType)?.FormID;
    }

    public static CompiledViewModel? GetViewDetails(Type compiledViewType)
    {
        // Under contention GetOrAdd may run the factory more than once, but only one value is
        // stored per type.
        return _cacheViewsIdentifier.GetOrAdd(compiledViewType, (c) =>
        {
            // The Identifier value is used as the view path, and DynamicFormHelper.ViewPathID
            // derives the form id from it.
            var d = c?.GetCustomAttributes<RazorCompiledItemMetadataAttribute>().FirstOrDefault(a => a.Key == "Identifier")?.Value;
            if (d == null) return null;
            return new CompiledViewModel
            {
                CompileViewType = c,
                ViewPath = d,
                FormID = DynamicFormHelper.ViewPathID(d),
            };
        });
    }
}
