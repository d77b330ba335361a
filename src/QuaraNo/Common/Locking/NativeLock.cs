/*
 * Provides a per-key try-lock inside one process. NativeLockByStruct keeps the set of held struct
 * keys under a monitor. NativeLock builds action runners on top: each takes the key, runs the
 * action through TaskRunner with an expiration and a cancellation token, and then releases the
 * key. LockedAction returns false at once when the key is already held. WaitForLockAsync retries
 * with random delays until its retry budget is spent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using QuaraNo.Cms.Common;
using QuaraNo.Common.Threading;

namespace QuaraNo.Common.Locking;

public class NativeLock<T, TK>: NativeLockByStruct<TK>, ILock<T, TK> where TK : struct
{
    #region Constructor

    public readonly RandomHelper RandomHelper;
    public readonly IHostApplicationLifetime ApplicationLifetime;

    /// <summary>
    /// Initializes a new instance of NativeLock
    /// </summary>
    public NativeLock(RandomHelper random)
    {
        RandomHelper = random;
        // default(CancellationToken) is never cancelled; set CancellationToken later to change the
        // token that the overloads without a token use.
        CancellationToken = default(CancellationToken);
    }

    /// <summary>
    /// Initializes a new instance of NativeLock
    /// </summary>
    public NativeLock(IHostApplicationLifetime applicationLifetime, RandomHelper random)
    {
        ApplicationLifetime = applicationLifetime;
        RandomHelper = random;
        // With a host lifetime, overloads without their own token pass ApplicationStopping to the
        // action.
        CancellationToken = applicationLifetime.ApplicationStopping;
    }

    #endregion

    #region Function

    public virtual CancellationToken CancellationToken { get; set; }

    public virtual bool LockedAction(TK lockValue, Action<CancellationToken> action)
    {
        return LockedAction(lockValue, Timeout.InfiniteTimeSpan, action, null);
    }

    public virtual bool LockedAction(TK lockValue, TimeSpan expiration, Action<CancellationToken> action)
    {
        return LockedAction(lockValue, expiration, action, null);
    }

    public virtual bool LockedAction(TK lockValue, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError)
    {
        var cancellationToken = CancellationToken;
        return LockedAction(lockValue, expiration, action, onError, cancellationToken);
    }

    public virtual bool LockedAction(TK lockValue, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError, CancellationToken cancellationToken)
    {
        // The key is freed only through the callback handed to TaskRunner, so another LockedAction
        // on the same key returns false until that callback runs.
        if (!GetLock(lockValue))
            return false;
        return TaskRunner.RunWithExpiration(cancellationToken, expiration, action, () => Release(lockValue), onError);
    }

    protected virtual void WaitOne(ManualResetEvent resetEvent, TimeSpan expiration)
    {
        resetEvent.WaitOne(expiration);
    }

    public virtual bool WaitForLock(TK lockValue, TimeSpan retry, TimeSpan expiration, Action<CancellationToken> action)
    {
        return WaitForLock(lockValue, retry, expiration, action, null);
    }

    public virtual bool WaitForLock(TK lockValue, TimeSpan retry, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError)
    {
        // Blocks the calling thread on the async version; GetAwaiter().GetResult() surfaces
        // exceptions unwrapped rather than as AggregateException.
        return WaitForLockAsync(lockValue, retry, expiration, action, onError, CancellationToken).GetAwaiter().GetResult();
    }

    public virtual async Task<bool> WaitForLockAsync(TK lockValue, TimeSpan retry, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError, CancellationToken cancellationToken)
    {
        // Each back-off is random between 0.001 ms and a tenth of the starting budget. For
        // example, retry 2000 ms gives delays of up to 200 ms, so there are at least ten attempts
        // before the budget runs out.
        var timeoutMaximumWait = retry.TotalMilliseconds / 10;
        // A zero or negative retry skips the loop and returns false without trying the lock even
        // once.
        while (retry.TotalMilliseconds > 0)
        {
            var success = await LockedActionAsync(lockValue, expiration, action, onError, cancellationToken);
            if (success)
                return true;
            var timeout = TimeSpan.FromMilliseconds(RandomHelper.Double(0.001f, timeoutMaximumWait));

            retry = retry.Subtract(timeout);
            // If cancellationToken fires during the wait, Task.Delay throws TaskCanceledException,
            // so cancellation ends the loop with an exception instead of false.
            await Task.Delay(timeout, cancellationToken);
        }

        return false;
    }

    /// <summary>
    /// Runs the specified operation as soon as possible but does not wait,
    /// returns whether the lock was obtained.
    /// </summary>
    public virtual async Task<bool> LockedActionAsync(TK lockValue, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError, CancellationToken cancellationToken)
    {
        if (!GetLock(lockValue))
            return false;

        Exception exception = null;
        // Errors are captured rather than thrown here, so the key is released right after the run
        // completes, with no release callback passed to TaskRunner.
        await TaskRunner.RunWithExpirationAsync(cancellationToken, expiration, action, null, ex => { exception = ex; });
        Release(lockValue);

        if (exception != null)
        {
            // With no onError handler, the captured exception is rethrown to the caller after the
            // key is already released; true means success or a handled failure.
            if (onError != null)
                onError?.Invoke(exception);
            else
                throw exception;
        }

        return true;
    }

    #endregion
}

public abstract class NativeLockByStruct<TK> where TK : struct
{
    #region Field

    /// <summary>
    /// Also serves as the monitor object, so GetLock and Release are atomic against each other
    /// within one instance; separate instances do not share keys.
    /// </summary>
    private HashSet<TK> _locked = [];

    #endregion

    #region Function

    /// <summary>
    /// Test and add happen inside one lock, so two threads cannot both get true for the same key; a
    /// holder asking again gets false.
    /// </summary>
    public virtual bool GetLock(TK lockValue)
    {
        lock (_locked)
        {
            if (_locked.Contains(lockValue))
                return false;
            _locked.Add(lockValue);
            return true;
        }
    }

    /// <summary>
    /// Removing a key that isn't held does nothing, and Release does not check who took the key.
    /// </summary>
    public virtual void Release(TK lockValue)
    {
        lock (_locked)
            _locked.Remove(lockValue);
    }

    #endregion
}
