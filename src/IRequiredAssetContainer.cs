/*
 * Set of required asset paths; Add returns a container, so calls can be chained.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms;

public interface IRequiredAssetContainer
{
	bool IsEmpty{get;}
	int Count{get;}
	HashSet<string> List();
	

	IRequiredAssetContainer Add(string path);
}
