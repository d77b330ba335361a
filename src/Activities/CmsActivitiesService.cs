/*
 * Stores and reads typed activity state. Each activity class T maps, through its label attribute,
 * to one activity row; all such rows sit in a label-keyed cache, and a missing row is created on
 * first use under a per-label lock. A single run of an activity is a stream row that holds T
 * serialized as JSON, plus progress, owner account, session and a referenced property. The fetch
 * methods query those rows and rebuild T through GetActivityFromData; Save goes the other way.
 * Overloads without an EntityHelper open their own, and for saves a transaction that is committed
 * only on success.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Configuration;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Formatting;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Common.Threading;
using QuaraNo.Common.Uri;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Activities
{
    public class CmsActivitiesService : ICmsActivitiesService, ICacheControl
    {

        public readonly ISessionProvider SessionProvider;
        public readonly ILock<ActivityEntity, int> ActivityEntityLock;

        /// <summary>
        /// Cache of every activity row keyed by label, filled lazily by GetCache. It lists
        /// DateModified as its dependency. The methods here that insert or change an activity row
        /// set DateModified and call ForceUpdate, so the next read refetches.
        /// </summary>
        private CacheMethodOutput<Dictionary<string, ActivityEntity>> _cacheActivities = new CacheMethodOutput<Dictionary<string, ActivityEntity>>()
        {
            Dependencies = new List<iEntityField>() { ActivityFields.DateModified }
        };

        public CmsActivitiesService(ISessionProvider sessionProvider, ILock<ActivityEntity, int> activityEntityLock)
        {
            SessionProvider = sessionProvider;
            ActivityEntityLock = activityEntityLock;
        }

        /// <summary>
        /// Passes a forced refresh to the activity cache; exposed to outside callers through
        /// ICacheControl.
        /// </summary>
        public virtual void ForceUpdate()
        {
            _cacheActivities.ForceUpdate();
        }

        /// <summary>
        /// Remove all activites older than the retention days
        /// </summary>
        public virtual void CleanupActivities(CmsRequestContext requestContext)
        {
            // Zero or negative retention means keep everything: the method returns before touching
            // the database.
            var daysRetension = requestContext.MaintenanceSettings().DaysCleanupLogs;
            if (daysRetension <= 0)
                return;

            using (var entityHelper = EntityHelper.Create())
            {
                // The delete can span many rows, so the command runs without a timeout.
                entityHelper.CommandTimeout = QueryCommandTimeout.Infinite;
                // Only stream rows are deleted; the per-label activity rows stay. Example: with 30
                // days, every stream row created more than 30 days before the local current time
                // matches.
                var query = new Query()
                    .SetTable(ActivityStreamFields.Table)
                    .AddCondition(ActivityStreamFields.DateCreated < DateTime.Now.AddDays(-1 * daysRetension));

                var deleted = entityHelper.DeleteEntities<ActivityStreamEntity>(query);
            }
        }

        public virtual string GetActivityLabel<T>() where T : iActivity, new()
        {
            // The attribute is read from T itself only (inherit false), so a subclass of a
            // labelled class needs its own attribute or this throws MissingActivityLabelException.
            var attribute = typeof(T).GetTypeInfo().GetCustomAttribute<ActivityLabelAttribute>(false) ?? throw new MissingActivityLabelException();
            return attribute.Label;
        }

        /// <summary>
        /// Loads all activity rows once into a dictionary keyed by label and serves later calls
        /// from the cache. The entityHelper argument is used only when the cache is being filled.
        /// ToDictionary throws if two rows share a label.
        /// </summary>
        public virtual Dictionary<string, ActivityEntity> GetCache(EntityHelper entityHelper)
        {
            return _cacheActivities.GetObject(() =>
            {
                // Fetch collection
                return entityHelper.FetchCollection<ActivityEntity>().ToDictionary(k => k.Label, v => v);
            });
        }

        public virtual ActivityEntity GetFromCache(EntityHelper entityHelper, string activityLabel)
        {
            // Yields null when no cached activity has this label, which GetOrCreateActivity treats
            // as the signal to create one.
            return GetCache(entityHelper).GetValueOrDefault(activityLabel);
        }

        /// <summary>
        /// Inserts a new activity row for T, storing the label and T's full type name, each passed
        /// through Max with its column field. A failed save throws rather than returning null. A
        /// successful one refreshes the cache so the new row is found on the next lookup.
        /// </summary>
        protected virtual ActivityEntity CreateActivityEntity<T>(EntityHelper entityHelper, string activityLabel) where T : iActivity, new()
        {
            var activity = new ActivityEntity()
            {
                Label = activityLabel.Max(ActivityFields.Label),
                DateModified = DateTime.Now,
                ObjectType = typeof(T).ToString().Max(ActivityFields.ObjectType)
            };

            if (entityHelper.Save(activity) == false)
            {
                throw new FailedToCreateActivityException(activityLabel);
            }
            _cacheActivities.ForceUpdate();
            return activity;
        }

        /// <summary>
        /// Fills in ObjectType on rows that lack it. Only if that leaves the entity dirty is it
        /// saved with a new DateModified, followed by a cache refresh. Null passes through as null
        /// so the caller's ?? can create the row instead.
        /// </summary>
        public virtual ActivityEntity ValidateObjectType<T>(EntityHelper entityHelper, ActivityEntity activityEntity) where T : iActivity, new()
        {
            if (activityEntity == null)
                 return null;

            activityEntity.ObjectType ??= typeof(T).ToString().Max(ActivityFields.ObjectType);

            if (activityEntity.IsDirty)
            {
                activityEntity.DateModified = DateTime.Now;
                activityEntity.Save(entityHelper);
                _cacheActivities.ForceUpdate();
            }

            return activityEntity;
        }

        public virtual ActivityEntity GetOrCreateActivity<T>() where T : iActivity, new()
        {
            var activityLabel = GetActivityLabel<T>(); 
            using (var entityHelper = EntityHelper.Create())
            {
                return GetOrCreateActivity<T>(entityHelper, activityLabel);
            }
        }

        public virtual ActivityEntity GetOrCreateActivity<T>(EntityHelper entityHelper) where T : iActivity, new()
        {
            return GetOrCreateActivity<T>(entityHelper, GetActivityLabel<T>());
        }

        public virtual ActivityEntity GetOrCreateActivity<T>(EntityHelper entityHelper, string activityLabel) where T : iActivity, new()
        {
            ActivityEntity activityEntity = null;

            // The lock key is the label's hash code, so callers asking for the same label run this
            // block one at a time and only the first creates the row. Different labels with equal
            // hash codes also share a lock.
            ActivityEntityLock.DefaultWaitForLock(activityLabel.GetHashCode(), (cancellation) =>
            {
                // Cache hit: validate and return the row. Miss: create it, which also refreshes
                // the cache.
                activityEntity = ValidateObjectType<T>(entityHelper, GetFromCache(entityHelper, activityLabel)) ?? CreateActivityEntity<T>(entityHelper, activityLabel);
            });

            return activityEntity;
        }

        public T Fetch<T>(iAccountModel account, uint? id) where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                return Fetch<T>(entityHelper, account, id);
            }
        }

        public T Fetch<T>(EntityHelper entityHelper, iAccountModel account, uint? id) where T : iActivity, new()
        {
            // A null id is rejected before any lookup or query.
            if (!id.HasValue)
                throw new Exception("Id is missing");

            var activity = GetOrCreateActivity<T>(entityHelper) ?? throw new FailedToGetActivityException();

            T result = default(T);

            // Reference comparison with the system account. For that account the owner filter is
            // skipped and any account's row can be fetched. Every other caller, including a null
            // account, is limited to rows whose FkAccount equals account?.Id.
            var adminuse = account == SessionProvider.SystemAccount;

            // The left outer join keeps a stream row whose account is missing. The account columns
            // then come back empty, and GetActivityFromData leaves Account unset.
            var query = new Query()
                .SetTable(ActivityStreamFields.Table)
                .AddJoin(ActivityStreamFields.Relations.Account, JoinType.LeftOuterJoin)
                .AddCondition(ActivityStreamFields.Id == id & ActivityStreamFields.FkActivity == activity.Id)
                .AddOrder(ActivityStreamFields.DateModified, OrderByDirection.Desc)
                .AddLimit(1);

            if(!adminuse)
                query.AddCondition(ActivityStreamFields.FkAccount == account?.Id);


            // The delegate runs once per returned row. With a limit of 1 that is at most once, so
            // result stays default when nothing matches.
            entityHelper.FetchWithDelegate(query, (recnr, values) =>
            {

                result = GetActivityFromData<T>(entityHelper, values);
            });

            return result;
        }

        public virtual T FetchById<T>(uint? id) where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                return FetchById<T>(entityHelper, id);
            }
        }

        /// <summary>
        /// Same lookup as Fetch but with no owner filter, so the row with this id and activity is
        /// returned whichever account owns it.
        /// </summary>
        public virtual T FetchById<T>(EntityHelper entityHelper, uint? fkActivityStream) where T : iActivity, new()
        {
            if (!fkActivityStream.HasValue)
                throw new Exception("Id is missing");

            var activity = GetOrCreateActivity<T>(entityHelper) ?? throw new FailedToGetActivityException();

            T result = default;

            entityHelper.FetchWithDelegate(new Query()
                .SetTable(ActivityStreamFields.Table)
                .AddJoin(ActivityStreamFields.Relations.Account, JoinType.LeftOuterJoin)
                .AddCondition(ActivityStreamFields.Id == fkActivityStream & ActivityStreamFields.FkActivity == activity.Id)
                .AddLimit(1), (recnr, values) =>
                {
                    result = GetActivityFromData<T>(entityHelper, values);
                });

            return result;
        }

        public T FetchByRefProp<T>(uint fkRefProp) where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                return FetchByRefProp<T>(entityHelper, fkRefProp);
            }
        }
        public T FetchByRefProp<T>(EntityHelper entityHelper, uint fkRefProp) where T : iActivity, new()
        {
            // Finds a stream row of T's activity that points at the given referenced property. The
            // query has no ordering, so when several match, the database decides which one comes
            // back.
            var activity = GetOrCreateActivity<T>(entityHelper);

            T result = default;

            entityHelper.FetchWithDelegate(new Query()
                .SetTable(ActivityStreamFields.Table)
                .AddJoin(ActivityStreamFields.Relations.Account, JoinType.LeftOuterJoin)
                .AddCondition(ActivityStreamFields.FkReferencedProperty == fkRefProp & ActivityStreamFields.FkActivity == activity.Id)
                .AddLimit(1), (recnr, values) =>
                {
                    result = GetActivityFromData<T>(entityHelper, values);
                });

            return result;
        }

        public virtual T FetchLatest<T>() where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                return FetchLatest<T>(entityHelper);
            }
        }

        public virtual T FetchLatest<T>(EntityHelper entityHelper) where T : iActivity, new()
        {
            var activity = GetOrCreateActivity<T>(entityHelper) ?? throw new FailedToGetActivityException();

            T result = default;

            // Only finished runs (Progress 100) count. Ties on DateModified are broken by the
            // highest Id, so the most recently modified completed row wins.
            entityHelper.FetchWithDelegate(new Query()
                .SetTable(ActivityStreamFields.Table)
                .AddJoin(ActivityStreamFields.Relations.Account, JoinType.LeftOuterJoin)
                .AddCondition(ActivityStreamFields.FkActivity == activity.Id & ActivityStreamFields.Progress == 100)
                .AddOrder(ActivityStreamFields.DateModified, OrderByDirection.Desc)
                .AddOrder(ActivityStreamFields.Id, OrderByDirection.Desc)
                .AddLimit(1), (recnr, values) =>
                {
                    result = GetActivityFromData<T>(entityHelper, values);
                });

            return result;
        }

        /// <summary>
        /// Builds T from one joined result row. The stream entity is made from values; its ObjData
        /// JSON is deserialized into T, or a fresh T is made when ObjData is empty. The entity is
        /// attached so a later Save updates that same row. The account comes from the same values
        /// and is set only if the join found one. Returns default when the stream row does not
        /// exist.
        /// </summary>
        public virtual T GetActivityFromData<T>(EntityHelper entityHelper, Dictionary<iMetaDataField, object> values) where T : iActivity, new()
        {
            T result = default;

            var activityStreamEntity = entityHelper.CreateEntity<ActivityStreamEntity>(values);

            if (activityStreamEntity.Exists())
            {
                if (!string.IsNullOrEmpty(activityStreamEntity.ObjData))
                    result = JsonConvert.DeserializeObject<T>(activityStreamEntity.ObjData);
                else
                    result = new T();

                result.SetEntity(activityStreamEntity);

                var accountEntity = new AccountEntity();
                accountEntity.SetValues(values);

                if (accountEntity.Exists())
                {
                    result.Account = accountEntity.AsAccountIdentifier();
                }
            }

            return result;
        }

        /// <summary>
        /// Variant for an already-loaded stream entity. Instead of join values, it runs a separate
        /// query on the account table by FkAccount and projects the first match into a
        /// CmsAccountModel, which is null when none is found.
        /// </summary>
        public virtual T GetActivityFromData<T>(EntityHelper entityHelper, ActivityStreamEntity streamEntity) where T : iActivity, new()
        {
            T result = default;
            if (streamEntity.Exists())
            {
                if (!string.IsNullOrEmpty(streamEntity.ObjData))
                    result = JsonConvert.DeserializeObject<T>(streamEntity.ObjData);
                else
                    result = new T();

                result.SetEntity(streamEntity);

                var projector = EntityProjector<CmsAccountModel>.CreateFromModel();
                var account = projector
                    .Merge(entityHelper, new Query()
                        .SetTable(AccountFields.Table)
                        .AddCondition(AccountFields.Id == streamEntity.FkAccount)
                        .AddGroupingAndFields(projector))
                    .FirstOrDefault();

                result.Account = account;
            }

            return result;
        }

        public virtual bool Save<T>(CmsRequestContext requestHelper, T activity) where T : iActivity, new()
        {
            // Owns its helper and transaction. Commit happens only when the inner save returns
            // true; otherwise the transaction is disposed without a commit.
            using (var entityHelper = EntityHelper.Create())
            {
                using (entityHelper.Transaction())
                {
                    var result = Save<T>(entityHelper, requestHelper, activity);
                    if (result)
                        entityHelper.Commit();

                    return result;
                }
            }
        }

        public virtual bool Save<T>(CmsRequestContext requestHelper, iAccountModel account, T activity) where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                using (entityHelper.Transaction())
                {
                    var result = Save<T>(entityHelper, requestHelper, account, activity);
                    if (result)
                        entityHelper.Commit();

                    return result;
                }
            }
        }

        public virtual bool Save<T>(EntityHelper entityHelper, CmsRequestContext requestContext, T activity) where T : iActivity, new()
        {
            // The owner defaults to the request's account; a null request context gives a null
            // account.
            return Save(entityHelper, requestContext, requestContext?.Account, activity);
        }

        public virtual bool Save<T>(EntityHelper entityHelper, CmsRequestContext requestContext, iAccountModel account, T activity) where T : iActivity, new()
        {
            // The activity must derive from ActivityBase, because StreamEntity and Account are
            // read through this cast.
            var objectEntity = activity as ActivityBase;

            var activityEntity = GetOrCreateActivity<T>(entityHelper); 
            var activityStreamEntity = objectEntity.StreamEntity ?? new ActivityStreamEntity();

            // Creation date, activity id, session and owner are set only when the row is new.
            // Existing rows keep them, and only data, progress, reference property and
            // DateModified change below.
            if (activityStreamEntity.IsNew)
            {
                activityStreamEntity.DateCreated = DateTime.Now;
                activityStreamEntity.FkActivity = activityEntity.Id;

                if (requestContext != null && requestContext.HasSession())
                {
                    activityStreamEntity.FkSession = requestContext.Session.SessionId;
                }

                // An account already set on the activity takes precedence over the account
                // argument.
                if (objectEntity.Account == null)
                    objectEntity.Account = account;

                if (objectEntity.Account != null)
                {
                    activityStreamEntity.FkAccount = activity.Account.Id;
                }
            }

            // The JSON must fit the column size; a state that would be cut is not saved, since a
            // cut string will not deserialize on a later fetch.
            var objData = JsonConvert.SerializeObject(activity);
            if (objData.Length > ActivityStreamFields.Maxlength.ObjectData)
                return false;
            activityStreamEntity.ObjData = objData;
            activityStreamEntity.Progress = activity.Progress;
            activityStreamEntity.FkRefProp = activity.FkRefProp;
            activityStreamEntity.DateModified = DateTime.Now;
            objectEntity.StreamEntity = activityStreamEntity;

            // On success the activity keeps this entity, so a later Save of the same object
            // updates the row rather than inserting a new one.
            if (entityHelper.Save(activityStreamEntity) == true)
            {
                objectEntity.StreamEntity = activityStreamEntity;
                return true;
            }

            return false;
        }
    }

    public static class ICmsActivitiesServiceExtensions
    {

        /// <summary>
        /// For callers without a helper: it opens one for the duration of the call and disposes it
        /// afterwards.
        /// </summary>
        public static T GetActivityFromData<T>(this ICmsActivitiesService service, Dictionary<iMetaDataField, object> values)
            where T : iActivity, new()
        {
            using (var entityHelper = EntityHelper.Create())
            {
                return service.GetActivityFromData<T>(entityHelper, values);
            }
        }
    }
}
