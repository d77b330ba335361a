/*
 * Holds the registered mutation handlers and drives them through full recreation, hash-based
 * change detection of indexers, and dispatch of single mutations. Each handler runs inside its own
 * try/catch, so one failure does not stop the rest, and errors are collected and logged. OnStart
 * and OnDone delegates bracket the work, with any exception they throw logged and swallowed. A
 * stop request sets a flag that nothing resets; RecreateFull and HandleMutation check it only on
 * entry, so a loop already running is not interrupted.
 */
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QuaraNo.Common.Threading;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Requests;

namespace QuaraNo.Cms.TrackMutations;



public class MutationHandlerContainer
{
    public readonly CmsKeyValueStoreHelper CmsKeyValueStoreHelper;
    public readonly ApplicationLogging? ApplicationLogging;
    public readonly CultureHelper CultureHelper;
    public readonly IServiceScopeFactory ServiceScopeFactory;



    public readonly ILogger<MutationHandlerContainer> Logger;
    /// <summary>
    /// Non-zero once Stop has been called.
    /// </summary>
    protected int _stopRequested = 0;
    public MutationHandlerContainer(ILogger<MutationHandlerContainer> logger, CmsKeyValueStoreHelper cmsKeyValueStoreHelper, ApplicationLogging applicationLogging, CultureHelper cultureHelper, IServiceScopeFactory serviceScopeFactory)
    {
        Logger = logger;
        CmsKeyValueStoreHelper = cmsKeyValueStoreHelper;
        ApplicationLogging = applicationLogging;
        CultureHelper = cultureHelper;
        ServiceScopeFactory = serviceScopeFactory;
    }

    public delegate void MutationHandlerEvent(CmsRequestContext requestContext);
    public event MutationHandlerEvent? OnStart;
    public event MutationHandlerEvent? OnDone;

    public virtual void Stop()
    {
        Logger.LogInformation("Stop is called");
        Interlocked.Exchange(ref _stopRequested, 1);
    }

    /// <summary>
    /// Registration order is dispatch order; a handler already present by Equals is not added
    /// again.
    /// </summary>
    protected List<IMutationHandlerItem> handlers = new List<IMutationHandlerItem>();
    public virtual MutationHandlerContainer Register(IMutationHandlerItem tracker)
    {
        if (tracker == null) throw new NullReferenceException("Registering a service without an object is not allowed");
        if (!handlers.Contains(tracker))
        {
            handlers.Add(tracker);
        }
        return this;
    }

    public virtual MutationHandlerContainer AddStartDelegate(MutationHandlerEvent call)
    {
        OnStart += call;
        return this;
    }

    public virtual MutationHandlerContainer AddDoneDelegate(MutationHandlerEvent call)
    {
        OnDone += call;
        return this;
    }

    public virtual void RecreateFull(CmsRequestContext requestContext)
    {
        if (_stopRequested > 0) return;
        if (handlers.IsEmpty()) return;
        ApplicationLogging?.Log("MutationHandler", $"Recreate full started");

        StringBuilder exceptions = new StringBuilder();



        // Iterates over a copy, so registrations made during the loop do not disturb it.
        foreach (var handler in handlers.ToList())
        {
            bool success = false;
            DateTime startDate = DateTime.Now;
            try
            {
                Logger.LogInformation("Start recreate for " + handler.GetType().Name);
                // Culture is reset to the default before each handler, so a culture change made by
                // one handler does not carry into the next.
                requestContext.Stack.SetCulture(CultureHelper.DefaultCulture);
                // The returned bool is ignored here; only an exception counts as failure.
                handler.RecreateFull(requestContext);
                success = true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                // Only the first stack-trace line is kept per error, so two failing handlers add
                // two lines to the final log entry.
                exceptions.AppendLine($"{ex.Message} : {ex.StackTrace!.FirstLine()}");
            }
            finally
            {
                Logger.LogInformation($"Recreate {handler.GetType().Name} done, succes={success}, duration={(DateTime.Now - startDate).TotalSeconds} sec.");
            }
        }



        // Done fires even when some handlers failed.
        Done(requestContext);


        if (exceptions.Length > 0)
        {
            ApplicationLogging?.Log("MutationHandler", $"Recreate full done with errors:\n" + exceptions.ToString());
        }
        else
        {
            ApplicationLogging?.Log("MutationHandler", $"Recreate full done");
        }
    }

    /// <returns>true if one of the indexers has changed</returns>
    /// <exception cref="NullReferenceException"></exception>
    public virtual bool ValidateIndexersHasChanges()
    {
        bool hasChanges = false;
        if (handlers.IsEmpty()) return false;
        foreach (var handler in handlers.ToList())
        {
            if (handler == null) throw new NullReferenceException("ValidateIndexersHasChanges handler item is null");
            // The stored key is the handler's full type name plus ".hash", so two instances of the
            // same type share one key.
            string key = handler.GetType().FullName + ".hash";
            string? currentHash = handler.IndexerHash;
            // A null or empty hash never counts as a change; a new hash is stored at once, so the
            // next call returns false unless the hash changes again.
            if (!string.IsNullOrEmpty(currentHash) && currentHash != CmsKeyValueStoreHelper.Get(key))
            {
                Logger.LogInformation("Indexer " + key + " has changed");
                hasChanges = true;
                CmsKeyValueStoreHelper.Set(key, currentHash);
            }
        }
        return hasChanges;
    }

    /// <returns>the processing result for the mutation, or null when nothing is processed</returns>
    public virtual LastProcessedResult? HandleMutation(CmsRequestContext requestContext, TrackMutationModel mutation)
    {
        // A null mutation or a stop request gives null rather than a failed result, and neither
        // OnStart nor OnDone fires.
        if (mutation == null || _stopRequested > 0) return null;
        bool handled = false;
        // Starts as not OK; OK becomes true as soon as any handler completes without throwing.
        var result = new LastProcessedResult()
        {
            LastProcessedId = mutation.Id,
            OK = false,
            HandledCount = 0
        };


        // OnStart always fires here, but OnDone fires only when at least one handler reported the
        // mutation as handled.
        Start(requestContext);

        if (CallMutationHandlersForMutation(result, mutation))
        {
            handled = true;
        }



        if (handled)
        {
            Done(requestContext);
        }

        return result;
    }

    protected virtual bool CallMutationHandlersForMutation(LastProcessedResult result, TrackMutationModel mutation)
    {

        bool handled = false;
        // Mutations missing FkMutation or FkSource are skipped, leaving OK false and HandledCount
        // 0.
        if (!mutation.FkMutation.HasValue || !mutation.FkSource.HasValue) return false;


        foreach (var handler in handlers.ToList())
        {
            try
            {
                // Each handler gets a fresh DI scope and a system-account request context at the
                // default culture, so scoped services are not shared between handlers.
                using (var serviceScope = ServiceScopeFactory.CreateScope())
                using (CmsRequestContext requestContext = serviceScope.ServiceProvider.GetService<Requests.CmsRequestContextStack>()!.CreateLocalRequestSystemAccountContext())
                {
                    requestContext.UseDefaultCulture();
                    if (handler.HandleMutation(requestContext, mutation))
                    {
                        handled = true;
                        result.HandledCount++;
                    }
                }

                // OK stays true once set: if handler A throws and handler B succeeds, OK is true
                // and ErrorByType holds A's message.
                result.OK = true;
            }
            catch (Exception ex)
            {
                ApplicationLogging!.Log(GetType().Name, ex);
                result.ErrorByType ??= new Dictionary<Type, string>();
                result.ErrorByType.Add(handler.GetType(), ex.Message);
            }
        }

        return handled;

    }

    /// <summary>
    /// Exceptions from OnStart subscribers are logged and swallowed so that a failing subscriber
    /// cannot block mutation processing.
    /// </summary>
    protected virtual void Start(CmsRequestContext requestContext)
    {

        try
        {
            OnStart?.Invoke(requestContext);
        }
        catch (Exception ex)
        {
            ApplicationLogging!.Log("MutationHandler", ex);
        }
    }

    /// <summary>
    /// Same guard as Start, applied to the OnDone subscribers.
    /// </summary>
    protected virtual void Done(CmsRequestContext requestContext)
    {
        try
        {
            OnDone?.Invoke(requestContext);
        }
        catch (Exception ex)
        {
            ApplicationLogging!.Log("MutationHandler", ex);
        }
    }
}
