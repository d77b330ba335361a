using Microsoft.AspNetCore.Routing;

namespace QuaraNo.Cms;

/// <summary>
/// Holds the default route, built once at start-up, for URL generation outside a request.
/// </summary>
public class CmsCachedIRouter
{
	public IRouter Router { get; set; }
}
