/*
 * Lazily looks up or creates one tracking-source record per handler and logs mutations of record
 * ids against it. The source is named after GetModelType, which defaults to the handler's own
 * runtime type and is overridden to point at a model. InitialTrackingRecords is passed to
 * GetOrCreateSource as the seeding callback and logs an Insert for every primary key of the
 * model's table. RecreateFull and HandleMutation are no-op defaults: the first reports success,
 * the second reports the mutation as not handled.
 */
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.TrackMutations;

public abstract class DefaultMutationHandlerBase : IMutationHandlerItem
{
    public readonly MutationLoggerHelper MutationLoggerHelper;
    public readonly IServiceScopeFactory ServiceScopeFactory;


    /// <summary>
    /// Cached source record shared by both GetMutationEntity overloads; it is set once and never
    /// cleared, so later name changes are not picked up.
    /// </summary>
    private TrackMutationSourceEntity? _entity;

    public DefaultMutationHandlerBase(MutationLoggerHelper loggerHelper, IServiceScopeFactory serviceScopeFactory)
    {
        MutationLoggerHelper = loggerHelper;
        ServiceScopeFactory = serviceScopeFactory;
    }

    protected virtual Type GetModelType()
    {
        return GetType();
    }

    public virtual TrackMutationSourceEntity GetMutationEntity()
    {
        // Double-checked locking: the outer check skips the lock once cached, and the inner one
        // stops two threads that both saw null from looking up or creating the source twice.
        if (_entity == null)
        {
            lock (this)
            {
                if (_entity == null)
                {
                    // This overload opens and disposes its own EntityHelper, for callers such as
                    // MutationSource and FkSource that have none.
                    using (EntityHelper entityHelper = EntityHelper.Create())
                    {
                        _entity = MutationLoggerHelper.GetOrCreateSource(entityHelper, GetModelType().Name, InitialTrackingRecords);
                    }
                }
            }
        }
        return _entity;
    }

    public virtual TrackMutationSourceEntity GetMutationEntity(EntityHelper entityHelper)
    {
        // Same lazy lookup, but it reuses the caller's EntityHelper instead of opening a new one.
        if (_entity == null)
        {
            lock (this)
            {
                if (_entity == null)
                {
                    _entity = MutationLoggerHelper.GetOrCreateSource(entityHelper, GetModelType().Name, InitialTrackingRecords);
                }
            }
        }
        return _entity;
    }

    /// <summary>
    /// The handler will be called when adding a new track mutation source.
    /// </summary>
    protected virtual void InitialTrackingRecords(EntityHelper entityHelper, TrackMutationSourceEntity source)
    {
        // Models that do not implement iEntity get no initial records.
        if (!GetModelType().HasInterface(typeof(iEntity))) return;
        // A throwaway instance is created only to reach its metadata table's primary key field, so
        // the model needs a public parameterless constructor.
        var itemInstance = Activator.CreateInstance(GetModelType()) as iEntity;
        var field = itemInstance!.MetaDataTable.PrimaryKey;

        // Seeding logs run under a system-account request context from a fresh DI scope, and both
        // are disposed when seeding ends.
        using (IServiceScope scope = ServiceScopeFactory.CreateScope())
        using (var requestContext = scope.CreateLocalRequestSystemAccountContext())
        {
            // Each primary-key value is logged as an Insert; for example, rows 3, 7 and 9 give
            // three Insert records.
            foreach (uint id in entityHelper.FetchListSingleField<uint>(field))
            {
                MutationLoggerHelper.Log(requestContext, entityHelper, source, id, TypeOfMutation.Insert);
            }
        }
    }


    /// <summary>
    /// No hash by default; the container skips change detection for handlers whose hash is null or
    /// empty.
    /// </summary>
    public virtual string IndexerHash { get; }

    public virtual string MutationSource
    {
        get
        {
            return GetMutationEntity().Source;
        }
    }

    public virtual uint FkSource
    {
        get
        {
            return GetMutationEntity().Id;
        }
    }

    public virtual void AddMutation(CmsRequestContext requestContext, EntityHelper entityHelper, uint fkMutation, TypeOfMutation typeOfMutation)
    {
        MutationLoggerHelper.Log(requestContext, entityHelper, GetMutationEntity(entityHelper), fkMutation, typeOfMutation);
    }

    public virtual void AddMutation(CmsRequestContext requestContext, EntityHelper entityHelper, HashSet<uint> fkMutations, TypeOfMutation typeOfMutation)
    {
        var source = GetMutationEntity(entityHelper);
        foreach (var id in fkMutations)
        {
            MutationLoggerHelper.Log(requestContext, entityHelper, source, id, typeOfMutation);
        }
    }

    public virtual bool RecreateFull(CmsRequestContext requestContext)
    {
        return true;
    }

    public virtual bool HandleMutation(CmsRequestContext requestContext, TrackMutationModel mutation)
    {
        return false;
    }
}
