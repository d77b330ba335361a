// Stands in for the missing QuaraNo.Common library: cache control contracts.
namespace QuaraNo.Common.Caching;

/// <summary>A cache that can be told to reload.</summary>
public interface ICacheControl
{
    void ForceUpdate();
}

/// <summary>Knows the ICacheControl types and refreshes them all.</summary>
public interface ICacheControlService
{
    void ForceUpdate(IServiceProvider services);
    List<System.Type> GetCacheControlTypes();
}
