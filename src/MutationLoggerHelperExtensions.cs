/*
 * Records changes to CMS entities and tracks, per CMS instance, which of them have been handled.
 * GetOrCreateInstance registers an instance whose startup mutation is the newest one already
 * logged. Log writes a mutation row, with an optional JSON payload, under a source named after the
 * entity type. MarkAsHandled writes handled rows for an instance. The GetNext methods return the
 * lowest-id mutation still open, after an optional exclusive base id, so the last returned id can
 * serve as the next base id.
 */
using System;
using System.Collections.Generic;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using static QuaraNo.Cms.Entities.CmsTrackMutationsHandledFields;

namespace QuaraNo.Cms
{
    public static class MutationLoggerHelperExtensions
    {
        public static CmsInstanceEntity GetOrCreateInstance(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, string clientID)
        {
            return mutationLoggerHelper.GetOrCreateInstance(entityHelper, clientID, null);
        }

        public static CmsInstanceEntity GetOrCreateInstance(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, string clientID, string hostname)
        {

            // The empty check runs on the value returned by Slim; an empty result throws
            // NullReferenceException carrying the parameter name.
            clientID = clientID.Slim();
            if (string.IsNullOrEmpty(clientID))
            {
                throw new NullReferenceException(nameof(clientID));
            }

            CmsInstanceEntity? cmsInstance = null;
            // The fetch-or-create runs in the callback given to LockByClientID for this client id;
            // cmsInstance is assigned inside the callback and returned afterwards.
            mutationLoggerHelper.LockByClientID(clientID, (cancellation) =>
            {
                cmsInstance = entityHelper.FetchEntity<CmsInstanceEntity>(CmsInstanceFields.Instance == clientID);
                if (cmsInstance == null)
                {
                    // The newest logged mutation by DateModified becomes the startup marker, and
                    // GetNext<T> and GetNextUnhandled skip ids up to it: with mutation 120 as the
                    // marker, only ids above 120 come back. With no mutations, no ids are skipped.
                    var mutation = entityHelper.FetchEntity<TrackMutationsEntity>(TrackMutationsFields.Id != null,
                        new OrderByCollection(TrackMutationsFields.DateModified, OrderByDirection.Descending));

                    cmsInstance = new CmsInstanceEntity();
                    cmsInstance.Instance = clientID;
                    cmsInstance.Hostname = hostname;
                    cmsInstance.DateCreated = DateTime.Now;
                    cmsInstance.DateModified = DateTime.Now;
                    cmsInstance.DateStartup = DateTime.Now;
                    cmsInstance.FkMutationStartup = mutation?.Id;
                }

                // Save runs only for an entity that reports changes, such as a newly built
                // instance; an existing row fetched and left unchanged is not written.
                if (cmsInstance.IsDirty)
                    cmsInstance.Save(entityHelper);
            });
            return cmsInstance;
        }




        /// <summary>
        /// The source is keyed by the type's simple Name without its namespace, so two types
        /// sharing a name share one source.
        /// </summary>
        public static TrackMutationSourceEntity GetOrCreateSource<T>(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper) where T : class
        {
            var type = typeof(T).Name;
            return mutationLoggerHelper.GetOrCreateSource(entityHelper, type);
        }

        public static void Log<T>(this MutationLoggerHelper mutationLoggerHelper, CmsRequestContext? requestContext, EntityHelper entityHelper, uint id, TypeOfMutation mutation) where T : class
        {
            Log<T>(mutationLoggerHelper, requestContext, entityHelper, id,
                mutation, null);
        }
        public static void Log<T>(this MutationLoggerHelper mutationLoggerHelper, CmsRequestContext? requestContext, EntityHelper entityHelper, uint id, TypeOfMutation mutation, object? payload) where T : class
        {
            // A transaction is opened only when none is active; inside a caller's transaction,
            // committing or rolling back is left to the caller.
            var newTransaction = !entityHelper.InTransaction
                ? entityHelper.Transaction()
                : null;

            try
            {
                var source = mutationLoggerHelper.GetOrCreateSource<T>(entityHelper);
                // A source that does not exist throws before any mutation row is written.
                if (source.Exists() == false) throw new NullReferenceException();

                // FkMutation stores the id of the changed entity passed in, FkSource ties the row
                // to the type's source, and FkAccount is null without a request or account.
                var ormTrackMutation = new TrackMutationsEntity
                {
                    FkAccount = requestContext?.Account?.Id,
                    FkSource = source.Id,
                    FkMutation = id,
                    Mutation = mutation,
                    DateModified = DateTime.Now
                };
                entityHelper.Save(ormTrackMutation);

                // The payload goes in a separate row linked by the id the mutation row got on
                // save, serialised with Newtonsoft.Json.
                if (payload != null)
                {
                    var ormTrackMutationPayload = new TrackMutationsPayloadEntity()
                    {
                        FkTrackMutations = ormTrackMutation.Id,
                        Payload = Newtonsoft.Json.JsonConvert.SerializeObject(payload)
                    };
                    entityHelper.Save(ormTrackMutationPayload);
                }

                // If an exception is thrown, the transaction this method opened is rolled back.
                if (newTransaction!=null)
                    entityHelper.Commit();
            }
            catch
            {
                // Disposing only the transaction this method opened leaves any outer transaction
                // to its owner; the exception is rethrown unchanged.
                newTransaction?.Dispose();
                throw;
            }
        }



        public static bool MarkAsHandled(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, CmsInstanceEntity cmsInstance, TrackMutationsEntity mutation)
        {
            return MarkAsHandled(mutationLoggerHelper, entityHelper, cmsInstance, mutation, MutationHandledState.Handled);
        }

        /// <summary>
        /// Writes one handled row linking the instance to the mutation with the given state and
        /// returns the save result's OK flag.
        /// </summary>
        public static bool MarkAsHandled(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, CmsInstanceEntity cmsInstance, TrackMutationsEntity mutation, MutationHandledState state)
        {
            var res = entityHelper.Save(new CmsTrackMutationsHandledEntity()
            {
                FkInstance = cmsInstance.Id,
                FkMutation = mutation.Id,
                State = state
            });
            return res.OK;
        }

        public static bool MarkAsHandled(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, CmsInstanceEntity cmsInstance, List<uint> fkMutations)
        {
            return MarkAsHandled(mutationLoggerHelper, entityHelper, cmsInstance, fkMutations, MutationHandledState.Handled);
        }
        /// <summary>
        /// Each id is saved separately with no shared transaction, so earlier rows stay if a later
        /// save fails. The result is true if at least one save succeeded: three ids with one
        /// failure give true, and an empty list gives false.
        /// </summary>
        public static bool MarkAsHandled(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, CmsInstanceEntity cmsInstance, List<uint> fkMutations, MutationHandledState state)
        {
            int res = 0;
            foreach (var fkMutation in fkMutations)
            {
                var r = entityHelper.Save(new CmsTrackMutationsHandledEntity()
                {
                    FkInstance = cmsInstance.Id,
                    FkMutation = fkMutation,
                    State = state
                });
                if (r.OK) res++;
            }
            return res>0;
        }


        /// <summary>
        /// Returns the lowest-id mutation that this instance has not handled; rows of other instances
        /// do not hide it. Mutations are always compared by id after baseId, which is exclusive.
        /// </summary>
        public static TrackMutationsEntity? GetNext(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, uint fkInstance, uint? baseId)
        {
            // The instance id sits in the join condition, not the WHERE clause, so a mutation with
            // no handled row for this instance joins to nulls and passes the null-id test.
            // Grouping by the mutation table collapses duplicate joined rows. There is no source
            // or startup filter here, unlike GetNext<T>.
            var query = new Query()
                .SetTable(TrackMutationsFields.Table)
                .AddJoin(CmsTrackMutationsHandledFields.Table, JoinType.Left, TrackMutationsFields.Id == CmsTrackMutationsHandledFields.FkMutation & CmsTrackMutationsHandledFields.FkInstance == fkInstance)
                .AddCondition(CmsTrackMutationsHandledFields.Id == null)
                .AddOrder(TrackMutationsFields.Id)
                .AddGroup(TrackMutationsFields.Table);

            if (baseId.HasValue)
            {
                query.AddCondition(TrackMutationsFields.Id > baseId);
            }
            return entityHelper.FetchEntity<TrackMutationsEntity>(query);
        }

        public static TrackMutationsEntity? GetNext<T>(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, uint fkInstance) where T : class
        {
            return mutationLoggerHelper.GetNext<T>(entityHelper, fkInstance, null);
        }

        public static TrackMutationsEntity? GetNext<T>(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, uint fkInstance, uint? baseId) where T : class
        {
            var source = mutationLoggerHelper.GetOrCreateSource<T>(entityHelper) ?? throw new Exception("Can't get or create mutation source");

            // This reads the instance row for its FkMutationStartup; an unknown instance id adds
            // no startup filter.
            var startupMutation = entityHelper.FetchEntity<CmsInstanceEntity>(CmsInstanceFields.Id == fkInstance);

            // Handled rows join only when their instance is null or this instance, so rows of
            // other instances never hide a mutation. The null-id condition then keeps the
            // mutations this instance has no row for, limited to T's source.
            var query = new Query()
                .SetTable(TrackMutationsFields.Table)
                .AddJoin(TrackMutationsFields.Relations.MutationsHandled, JoinType.Left, CmsTrackMutationsHandledFields.FkInstance == null | CmsTrackMutationsHandledFields.FkInstance == fkInstance)
                .AddCondition(TrackMutationsFields.FkSource == source.Id & CmsTrackMutationsHandledFields.Id == null)
                .AddOrder(TrackMutationsFields.Id);

            // Both lower bounds apply together: with startup 120 and baseId 150 only ids above 150
            // are returned, and ascending order puts the lowest first.
            if (startupMutation?.FkMutationStartup != null)
            {
                query.AddCondition(TrackMutationsFields.Id > startupMutation.FkMutationStartup);
            }

            if (baseId.HasValue)
            {
                query.AddCondition(TrackMutationsFields.Id > baseId);
            }

            return entityHelper.FetchEntity<TrackMutationsEntity>(query);
        }

        public static TrackMutationsEntity? GetNextUnhandled<T>(this MutationLoggerHelper mutationLoggerHelper, EntityHelper entityHelper, uint fkInstance, uint? baseId) where T : class
        {
            var source = mutationLoggerHelper.GetOrCreateSource<T>(entityHelper);
            if (source == null) throw new Exception("Can't get or create mutation source");

            var startupMutation = entityHelper.FetchEntity<CmsInstanceEntity>(CmsInstanceFields.Id == fkInstance);
            // The join has no instance condition, so handled rows of every instance count. A
            // mutation qualifies when it has no handled row at all, or a joined row with state
            // Skipped. One Handled row from another instance therefore excludes it unless a
            // Skipped row also joins.
            var query = new Query()
                .SetTable(TrackMutationsFields.Table)
                .AddJoin(TrackMutationsFields.Relations.MutationsHandled, JoinType.Left)
                .AddCondition(TrackMutationsFields.FkSource == source.Id & (CmsTrackMutationsHandledFields.State == null | CmsTrackMutationsHandledFields.State == MutationHandledState.Skipped))
                .AddOrder(TrackMutationsFields.Id);

            if (startupMutation?.FkMutationStartup != null)
            {
                query.AddCondition(TrackMutationsFields.Id > startupMutation.FkMutationStartup);
            }

            if (baseId.HasValue)
            {
                query.AddCondition(TrackMutationsFields.Id > baseId);
            }

            return entityHelper.FetchEntity<TrackMutationsEntity>(query);
        }
    }
}
