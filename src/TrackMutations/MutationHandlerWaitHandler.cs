/*
 * Wraps a ManualResetEvent that starts unset, so WaitOne blocks until Set is called or the timeout
 * in milliseconds passes; Reset makes it block again.
 */
namespace QuaraNo.Cms.TrackMutations
{
    public class MutationHandlerWaitHandler : IMutationHandlerWaitHandler
    {
        ManualResetEvent WaitTillRequest = new ManualResetEvent(false);
        public virtual void WaitOne(int timeout)
        {
            WaitTillRequest.WaitOne(timeout);
        }

        public virtual void Set()
        {
            WaitTillRequest.Set();
        }

        public virtual void Reset()
        {
            WaitTillRequest.Reset();
        }
    }
}
