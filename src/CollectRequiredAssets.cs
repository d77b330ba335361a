/*
 * Wraps an inner container, forwarding counts, lists and adds to it while recording each added
 * path in its own FetchedList. The three subclasses only add the kind-specific interface, so the
 * wrappers can be stored per asset kind.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms
{
    public class CollectingRequiredAssetContainer : ICollectingRequiredAssetContainer
    {
        public IRequiredAssetContainer Container { get; set; }
        public CollectingRequiredAssetContainer()
        {

        }
        public CollectingRequiredAssetContainer(IRequiredAssetContainer container)
        {
            Container = container;
        }

        public bool IsEmpty => Container.IsEmpty;
        public int Count => Container.Count;
        public HashSet<string> List()
        {
            return Container.List();
        }

        /// <summary>
        /// Stays null until the first accepted Add, then holds only the paths added through this
        /// wrapper.
        /// </summary>
        public HashSet<string> FetchedList { get; set; }
       

        public IRequiredAssetContainer Add(string path)
        {
            // Null or empty paths are dropped without reaching the inner container; returning the
            // wrapper keeps chained adds recorded.
            if (string.IsNullOrEmpty(path)) return this;

            Container.Add(path);
            (this.FetchedList ??= new HashSet<string>()).Add(path);
            return this;
        }


    }

    public class CollectClientModelPathContainer : CollectingRequiredAssetContainer, ClientModuleRequiredAssetContainer
    {
    }

    public class CollectScriptPathContainer : CollectingRequiredAssetContainer, ScriptRequiredAssetContainer
    {
    }

    public class CollectCssPathContainer : CollectingRequiredAssetContainer, CssRequiredAssetContainer
    {
    }
}
