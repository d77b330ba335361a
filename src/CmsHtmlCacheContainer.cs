using System.Collections.Concurrent;
using QuaraNo.Common.Caching;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms;

/// <summary>
/// Rendered HTML fragments kept across requests by key; ForceUpdate empties it.
/// </summary>
public class CmsHtmlCacheContainer : ICacheControl
{
	public ConcurrentDictionary<string, CacheMethodOutput<string>> Cache { get; } = new();

	public void ForceUpdate() => Cache.Clear();
}
