/*
 * Lets callers ask an implementing cache to refresh its data on demand.
 */
namespace QuaraNo.Cms.Authentication
{
    public interface IForceCacheUpdate
    {
        public void ForceUpdate();
    }
}
