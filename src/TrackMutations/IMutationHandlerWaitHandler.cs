/*
 * Wraps a signal that can be waited on with a timeout, set, or reset.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations;
public interface IMutationHandlerWaitHandler
{
    void WaitOne(int timeout);
    void Set();
    void Reset();
}
