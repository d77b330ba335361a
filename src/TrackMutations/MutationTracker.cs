/*
 * Processes tracked mutations for this CMS instance on a worker thread, one record at a time, and
 * can rebuild the search index in full. The UpdateHandlerThread calls ProcesUpdates, which either
 * runs a pending full recreate or calls HandleMutations. HandleMutations fetches the next mutation
 * id, loads the record with its source and passes it to the handler inside a monitored execution.
 * It then saves a handled-state row for this instance. ValidateUpdateRequired and
 * CreateSearchIndex only prompt the worker thread to run. State and StateUpdate record what the
 * tracker is doing, and failures are saved as activity rows.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Text;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Instance;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations
{
    /// <summary>
    /// Tracks for entity changes based on entity mutations in database
    /// </summary> 
    public class MutationTracker<T> where T : MutationHandlerContainer
    {

        public readonly ICmsInstance CmsInstance;
        public readonly ICmsMonitorExecutionService MonitorExecutionService;
        public readonly IServiceScopeFactory ServiceScopeFactory;
        public readonly MutationLoggerHelper MutationLoggerHelper;
        public readonly ApplicationLogging ApplicationLogging;
        /// <summary>
        /// Its Dependencies name the DateModified columns of the tracking and source tables; its
        /// MethodCall triggers the worker thread and returns the current time.
        /// </summary>
        protected readonly CacheMethodOutput<object> updateRequiredValidationCallback;
        protected UpdateHandlerThread _handlerThread;

        /// <summary>
        /// Set by CreateSearchIndex and cleared at the start of RecreateFull; ProcesUpdates checks
        /// it before normal mutation handling.
        /// </summary>
        protected bool _createIndexRequested = false;
        /// <summary>
        /// Nonzero after Stop; ProcesUpdates and HandleMutations check it to end early, including
        /// between two mutations.
        /// </summary>
        protected int _stopRequested = 0;

        public MutationTracker(
            ApplicationLogging applicationLogging,
            UpdateHandlerThread updateHandlerThread,
            ICmsInstance cmsInstance,
            ICmsMonitorExecutionService cmsMonitorExecutionService,
            IServiceScopeFactory serviceScopeFactory,
            MutationLoggerHelper mutationLoggerHelper,
            T handler)
        {
            ApplicationLogging = applicationLogging;

            Handler = handler;
            CmsInstance = cmsInstance;
            MonitorExecutionService = cmsMonitorExecutionService;
            ServiceScopeFactory = serviceScopeFactory;
            MutationLoggerHelper = mutationLoggerHelper;


            updateRequiredValidationCallback = new CacheMethodOutput<object>()
            {
                Dependencies = [TrackMutationsFields.DateModified, TrackMutationSourceFields.DateModified],
                MethodCall = () =>
                {
                    _handlerThread?.TriggerUpdate();
                    return DateTime.Now;
                }
            };
            InitThread(updateHandlerThread);
        }
        protected virtual void InitThread(UpdateHandlerThread updateHandlerThread)
        {
            // ProcesUpdates becomes the work the update thread runs, and the object returned by
            // Init is the one later triggered and stopped.
            _handlerThread = updateHandlerThread.Init(300000, ProcesUpdates);
        }
        public virtual void Stop()
        {
            // The lock is on the closed generic type, so every tracker with the same T shares it;
            // the Handler null check makes a second Stop return without doing anything.
            lock (typeof(MutationTracker<T>))
            {
                if (Handler == null) return;
                Interlocked.Exchange(ref _stopRequested, 1);
                Handler.Stop();
                _handlerThread.Stop();
                Handler = null;
                _handlerThread = null;
            }
        }

        public virtual T Handler { get; protected set; }

        public virtual MutationHandlerState State { get; private set; }
        public virtual DateTime? StateUpdate { get; private set; }
        public virtual uint? StateId { get; private set; }
        /// <summary>
        /// Each state change stamps StateUpdate with the local time, so readers can tell since when
        /// the current state holds.
        /// </summary>
        protected void SetState(MutationHandlerState state)
        {
            State = state;
            StateUpdate = DateTime.Now;
        }
        public virtual void ValidateUpdateRequired()
        {
            // The result is discarded; the call matters only because computing the value runs
            // MethodCall, which triggers the worker thread.
            _ = updateRequiredValidationCallback.GetObject();
        }

        public virtual void CreateSearchIndex()
        {
            // The flag is set before the trigger, so the pass the trigger starts sees it and runs
            // a full recreate.
            _createIndexRequested = true;
            _handlerThread.TriggerUpdate();
        }

        public virtual ActivityEntity MutationHandlerActivityEntity { get; protected set; }

        protected virtual uint? GetNextMutationID(EntityHelper entityHelper, CmsRequestContext requestContext)
        {
            // Returns null when GetNext yields no record, which ends the loop in HandleMutations.
            return MutationLoggerHelper.GetNext(entityHelper, CmsInstance.Id.Value, CmsInstance.FkMutationStartup)?.Id;
        }

        protected virtual void ProcesUpdates()
        {
            if (_stopRequested > 0) return;
            // A requested recreate takes the whole pass, and pending mutations wait for the next
            // pass.
            if (_createIndexRequested)
            {
                using var scope = ServiceScopeFactory.CreateScope();
                // Both paths run under a fresh service scope with a local system-account request
                // context in the default culture, disposed when the pass ends.
                using var requestContext = scope.ServiceProvider.GetService<CmsRequestContextStack>().CreateLocalRequestSystemAccountContext();
                requestContext.UseDefaultCulture();
                RecreateFull(requestContext);
                return;
            }
            using var _scope = ServiceScopeFactory.CreateScope();
            using var _requestContext = _scope.CreateLocalRequestSystemAccountContext();
            _requestContext.UseDefaultCulture();
            HandleMutations(_requestContext);
        }

        protected virtual void RecreateFull(CmsRequestContext requestContext)
        {
            SetState(MutationHandlerState.Recreate);
            // Cleared before the work, so a CreateSearchIndex call made during the recreate sets
            // it again and the next pass recreates once more; a failed recreate is only logged.
            _createIndexRequested = false;
            try
            {
                Handler.RecreateFull(requestContext);
            }
            catch (Exception ex)
            {
                ApplicationLogging.Log("MutationTracker", $"recreate exception: {ex}");
            }
            finally
            {
                SetState(MutationHandlerState.Idle);
            }
        }

        protected virtual void HandleMutations(CmsRequestContext requestContext)
        {
            if (_stopRequested > 0) return;
            // Loops until no next id is found, so one pass works through every pending mutation
            // unless stop is requested between two of them.
            for (; ; )
            {
                var nextID = GetNextMutationID(requestContext);
                if (nextID == null) break; //no more mutations
                uint id = nextID.GetValueOrDefault();
                if (_stopRequested > 0) return;
                // False covers both reported errors and a run that handled nothing.
                bool handled = HandleMutation(requestContext, id);

                using var entityHelper = EntityHelper.Create();
                // Every id that reaches HandleMutation gets a handled row for this instance, with
                // state Handled or Error.
                new CmsTrackMutationsHandledEntity
                {
                    FkInstance = CmsInstance.Id,
                    FkMutation = id,
                    State = handled ? MutationHandledState.Handled : MutationHandledState.Error
                }.Save(entityHelper);
            }
        }

        protected virtual uint? GetNextMutationID(CmsRequestContext requestContext)
        {
            using var entityHelper = EntityHelper.Create();
            return GetNextMutationID(entityHelper, requestContext);
        }

        protected virtual TrackMutationModel? GetMutationByID(EntityHelper entityHelper, uint lastId)
        {
            var projector = EntityProjector<TrackMutationModel>.CreateFromModel();
            // The inner join with the source table means a mutation whose source row is missing
            // yields no model, and null is returned.
            Query query = new Query()
                         .SetTable(TrackMutationsFields.Table)
                         .AddJoin(new Join(JoinType.Inner, TrackMutationSourceFields.Id, TrackMutationsFields.FkSource))
                         .AddOrder(TrackMutationsFields.Id)
                         .AddCondition(TrackMutationsFields.Id == lastId)
                         .AddGroupingAndFields(projector)
                         ;
            return projector.Merge(entityHelper, query).FirstOrDefault();
        }

        protected virtual bool HandleMutation(CmsRequestContext requestContext, uint nextID)
        {
            bool handled = false;
            LastProcessedResult? result = null; 
            // Runs under the monitor service with an identifier per mutation id and a 15 minute
            // maximum; exceptions reported to the Error callback are recorded through
            // HandleException.
            MonitorExecutionService.Execute(new CmsMonitorExecutionSettings()
            {
                Identifier = $"MutationTracker/{nextID}",
                MaxExecutionTime = new TimeSpan(0, 15, 0),
                Action = () =>
                {
                    SetState(MutationHandlerState.Executing);
                    TrackMutationModel? mutation;
                    using (var entityHelper = EntityHelper.Create())
                    {
                        entityHelper.CommandTimeout = QueryCommandTimeout.Long;
                        mutation = GetMutationByID(entityHelper, nextID);
                    }
                    // mutation is null when GetMutationByID finds nothing, and it is passed to the
                    // handler as is.
                    result = Handler.HandleMutation(requestContext, mutation);
                    // Any per-type error fails the whole mutation, and handled stays false. For
                    // example, two failing types give two log entries, each under its type's name,
                    // and one activity row whose error text has two lines.
                    if (!result.ErrorByType.IsEmpty())
                    {
                        var sb = new StringBuilder();
                        foreach (var err in result.ErrorByType)
                        {
                            sb.AppendLine($"Type={err.Key} Error={err.Value}");
                            requestContext.Logging().Log(err.Key.Name, $"Exception on handling mutation {result.LastProcessedId}. Type={err.Key} Error={err.Value}", ApplicationLoggingLevel.Error);
                        }
                        HandleException(requestContext, nextID, sb.ToString());
                        return;
                    }
                    // A run with no errors but a HandledCount of 0 still leaves handled false, so
                    // the mutation is saved as Error.
                    if (result.HandledCount > 0) handled = true;
                },
                Error = ex =>
                {
                    HandleException(requestContext, nextID, ex);
                }
            });
            SetState(MutationHandlerState.Idle);
            return handled;
        }

        protected virtual MutationHandlerActivity HandleException(CmsRequestContext requestContext, uint nextID, Exception ex)
        {
            requestContext.Logging().Log("MutationTracker", ex);
            // The exception is logged in full first, and then its message and stack trace become
            // the activity's error text.
            return HandleException(requestContext, nextID, ex.Message + "\n" + ex.StackTrace);
        }
        protected virtual MutationHandlerActivity HandleException(CmsRequestContext requestContext, uint nextID, string? errorMessage)
        {
            var exceptionInfoActivityEntity = new MutationHandlerActivity();
            exceptionInfoActivityEntity.FkRefProp = nextID;
            // Progress -1 together with Error records the failure, and FkRefProp ties the activity
            // row to the mutation id.
            exceptionInfoActivityEntity.Progress = -1;
            exceptionInfoActivityEntity.Error = errorMessage;
            exceptionInfoActivityEntity.Save(requestContext);
            return exceptionInfoActivityEntity;
        }
    }
}
