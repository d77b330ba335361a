/*
 * Asset container that wraps another container and keeps a set of fetched paths.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms;

public interface ICollectingRequiredAssetContainer:IRequiredAssetContainer
{
    IRequiredAssetContainer Container {get;}

    HashSet<string> FetchedList {get;}
}
