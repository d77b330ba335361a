using System.Collections.Generic;

namespace QuaraNo.Cms;

/// <summary>
/// Set of required asset paths; an empty path is ignored.
/// </summary>
public class RequiredAssetContainer : IRequiredAssetContainer
{
	protected HashSet<string> Paths { get; } = new HashSet<string>();
	public bool IsEmpty => Paths.Count == 0;
	public int Count => Paths.Count;
	public HashSet<string> List() => Paths;
	public IRequiredAssetContainer Add(string path)
	{
		if (!string.IsNullOrEmpty(path)) Paths.Add(path);
		return this;
	}
}

/// <summary>Keys under which each asset kind is kept in the request storage.</summary>
public interface ClientModuleRequiredAssetContainer : IRequiredAssetContainer { }
public interface ScriptRequiredAssetContainer : IRequiredAssetContainer { }
public interface CssRequiredAssetContainer : IRequiredAssetContainer { }
