/*
 * Runs a background thread that, after each HTTP request or at most every 60 seconds, has the
 * mutation tracker check for pending work. Invoke passes the request down the pipeline and then
 * pulses the shared wait handle. The thread first waits on that handle until the database answers.
 * It then runs a search-index check, repeated only while it throws, and afterwards asks the
 * tracker on each wake-up whether updates are required. Stop is hooked to application shutdown. It
 * raises the stop flag, leaves the handle set so any wait returns, and stops the tracker.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Logging;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations
{
    public class MutationHandlerMiddleware
    {
        public readonly MutationTracker<MutationHandlerContainer> Tracker;
        public readonly ApplicationLogging Logging;
        /// <summary>
        /// Shared with the validator thread: Validate pulses it, Stop leaves it set, and the thread
        /// waits on it with a 60000 millisecond timeout.
        /// </summary>
        public readonly IMutationHandlerWaitHandler WaitTillRequest;
        public readonly ILogger Logger;
        private readonly RequestDelegate _next;
        /// <summary>
        /// Read and written only through Interlocked because Stop runs on a shutdown callback while
        /// the validator thread polls it; any nonzero value means stop.
        /// </summary>
        private int _stopRequested = 0;
        private Thread ValidatorThread;

        public MutationHandlerMiddleware(
            RequestDelegate next,
            ILogger<MutationHandlerMiddleware> logger,
            IMutationHandlerWaitHandler waitHandler,
            IHostApplicationLifetime? applicationLifetime,

            MutationTracker<MutationHandlerContainer> tracker,
            ApplicationLogging applicationLogging,
            MutationHandlerRegisterDelegate? registerDelegate = null
        )
        {
            _next = next;
            Logger = logger;
            WaitTillRequest = waitHandler;

            Tracker = tracker;
            Logging = applicationLogging;
            if (registerDelegate != null) registerDelegate(Tracker.Handler);


            // The thread starts in the constructor, so it runs from the moment the pipeline builds
            // this middleware.
            ValidatorThread = new Thread(ValidateUpdateRequired);
            ValidatorThread.Start();

            // Without a lifetime nothing calls Stop automatically, and both loops keep running
            // until Stop is called.
            if (applicationLifetime != null) applicationLifetime.ApplicationStopping.Register(Stop);
        }
        public void Stop()
        {
            Logger?.LogInformation("MutationHandlerMiddleware stop");
            Interlocked.Exchange(ref _stopRequested, 1);
            // Leaving the handle set makes any current or later WaitOne return at once, so the
            // thread reaches its stop check without sitting out the 60 second timeout.
            WaitTillRequest.Set();
            Tracker.Stop();
        }
        public async Task Invoke(HttpContext context)
        {
            await _next.Invoke(context);
            // Runs only after the rest of the pipeline completes; an exception thrown by _next
            // skips it.
            Validate();
        }

        public void Validate()
        {
            // Set followed by Reset wakes a thread already blocked in WaitOne, and the Reset makes
            // later waits block again until the next request or the timeout.
            WaitTillRequest.Set();
            WaitTillRequest.Reset();
        }
        protected virtual bool ShutdownRequested => Interlocked.CompareExchange(ref _stopRequested, 0, 0) != 0;

        private void ValidateUpdateRequired()
        {
            // Local to this thread; it stays false until a validation pass finishes without
            // throwing.
            bool indexRequirementValidated = false;
            bool isDatabaseAvailable = false;
            // First phase: test the connection, waiting between attempts up to 60 seconds or until
            // a request pulses the handle; leave on success or shutdown.
            while (!ShutdownRequested)
            {
                using (var entityHelper = EntityHelper.Create())
                {
                    if (entityHelper.TestConnection())
                    {
                        isDatabaseAvailable = true;
                        break;
                    }
                    if (ShutdownRequested) break;
                    WaitTillRequest.WaitOne(60000);
                }
            }

            while (!ShutdownRequested)
            {
                // The index check runs once per thread after the database is reachable, and again
                // on later passes until it succeeds.
                if (!indexRequirementValidated)
                {
                    try
                    {
                        // A full search index is requested only when the handler reports indexer
                        // changes; either way the flag is then set, so the check is not repeated.
                        if (Tracker.Handler.ValidateIndexersHasChanges())
                        {
                            Tracker.CreateSearchIndex();
                        }
                        indexRequirementValidated = true;
                    }
                    catch (Exception ex)
                    {
                        Logger?.LogError(ex, "Unhandled exception on index validation: {ExMessage}", ex.Message);
                        Logging.Log("MutationHandlerMiddleware", $"Unhandled exception on index validation: {ex.Message}\n{ex.StackTrace}", ApplicationLoggingLevel.Error);
                    }
                }
                // The wait comes before each update check, so the first check happens only after a
                // request or 60 seconds.
                WaitTillRequest.WaitOne(60000);
                if (ShutdownRequested) break;

                try
                {
                    // Exceptions are logged to both sinks and swallowed, so the loop and the
                    // thread keep running.
                    Tracker.ValidateUpdateRequired();
                }
                catch (Exception ex)
                {
                    Logger?.LogError(ex, "Unhandled exception on ValidateUpdateRequired: {ExMessage}", ex.Message);
                    Logging.Log("MutationHandlerMiddleware", $"Unhandled exception on ValidateUpdateRequired: {ex.Message}\n{ex.StackTrace}", ApplicationLoggingLevel.Error);
                }
            }
        }
    }
}
