// Stands in for the missing QuaraNo.Common library: key locks, expiring task runs and the recurrent background thread.
namespace QuaraNo.Common.Threading;

/// <summary>A lock per key of type TK; T is a tag type only. Implemented by QuaraNo.Common.Locking.NativeLock.</summary>
public interface ILock<T, TK> where TK : struct
{
    CancellationToken CancellationToken { get; set; }
    Task<bool> WaitForLockAsync(TK lockValue, TimeSpan retry, TimeSpan expiration, Action<CancellationToken> action, Action<Exception> onError, CancellationToken cancellationToken);
}

public static class LockExtensions
{
    /// <summary>How long DefaultWaitForLock keeps trying to obtain the key.</summary>
    public static TimeSpan DefaultRetry = TimeSpan.FromSeconds(30);

    public static bool DefaultWaitForLock<T, TK>(this ILock<T, TK> l, TK key, Action<CancellationToken> action) where TK : struct =>
        l.DefaultWaitForLock(l.CancellationToken, key, action, null);

    public static bool DefaultWaitForLock<T, TK>(this ILock<T, TK> l, CancellationToken cancellationToken, TK key, Action<CancellationToken> action) where TK : struct =>
        l.DefaultWaitForLock(cancellationToken, key, action, null);

    /// <summary>Blocks until the key is free and the action ran; throws TimeoutException when the key never came free.</summary>
    public static bool DefaultWaitForLock<T, TK>(this ILock<T, TK> l, CancellationToken cancellationToken, TK key, Action<CancellationToken> action, Action<Exception> onError) where TK : struct
    {
        if (!l.WaitForLockAsync(key, DefaultRetry, Timeout.InfiniteTimeSpan, action, onError, cancellationToken).GetAwaiter().GetResult())
            throw new TimeoutException($"Lock {typeof(T).Name}/{key} not obtained within {DefaultRetry}");
        return true;
    }
}

public static class TaskRunner
{
    /// <summary>
    /// Runs action with a token linked to cancellationToken and cancelled after expiration. onFinally always runs;
    /// errors go to onError, else are rethrown. True when the action completed.
    /// </summary>
    public static bool RunWithExpiration(CancellationToken cancellationToken, TimeSpan expiration, Action<CancellationToken> action, Action onFinally, Action<Exception> onError) =>
        RunWithExpirationAsync(cancellationToken, expiration, action, onFinally, onError).GetAwaiter().GetResult();

    public static async Task<bool> RunWithExpirationAsync(CancellationToken cancellationToken, TimeSpan expiration, Action<CancellationToken> action, Action onFinally, Action<Exception> onError)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        if (expiration != Timeout.InfiniteTimeSpan && expiration >= TimeSpan.Zero)
            cts.CancelAfter(expiration);
        Exception error = null;
        var completed = false;
        try
        {
            cts.Token.ThrowIfCancellationRequested();
            // Without an expiration the action runs inline; cancellation is cooperative through the token.
            if (expiration == Timeout.InfiniteTimeSpan)
                action(cts.Token);
            else
                await Task.Run(() => action(cts.Token), cts.Token).WaitAsync(cts.Token);
            completed = true;
        }
        catch (OperationCanceledException) when (cts.IsCancellationRequested) { }
        catch (Exception ex) { error = ex; }
        finally { onFinally?.Invoke(); }
        if (error != null)
        {
            if (onError != null) onError(error);
            else System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
        return completed;
    }
}

/// <summary>A background thread that runs Manage(); subclasses loop until StopRunning, waiting on triggerEvent.</summary>
public abstract class RecurrentThread
{
    public delegate void ExecuteUpdateDelegate();

    protected ExecuteUpdateDelegate execute;
    protected EventWaitHandle triggerEvent = new ManualResetEvent(false);
    protected EventWaitHandle stopEvent = new ManualResetEvent(false);
    protected Thread thread;

    /// <summary>Wait between runs in ms.</summary>
    public int Timeout { get; set; } = 60000;
    /// <summary>Wait before the first run in ms.</summary>
    public int TimeoutStartup { get; set; } = 5000;
    /// <summary>Longest wait for the loop to end on Stop, in ms.</summary>
    public int TimeoutStop { get; set; } = 10000;
    public bool StopRunning { get; protected set; }

    protected virtual void Init(int timeout)
    {
        Timeout = timeout;
        StopRunning = false;
        stopEvent.Reset();
        thread = new Thread(Manage) { IsBackground = true, Name = GetType().Name };
        thread.Start();
    }

    protected abstract void Manage();

    public virtual void Stop()
    {
        if (StopRunning)
            return;
        StopRunning = true;
        triggerEvent.Set();
        // Manage signals stopEvent when its loop ends, but may also return without doing so: wait for the thread itself.
        if (thread != null && thread != Thread.CurrentThread && !stopEvent.WaitOne(0))
            thread.Join(TimeoutStop);
    }

    public virtual void TriggerUpdate() => triggerEvent.Set();
}
