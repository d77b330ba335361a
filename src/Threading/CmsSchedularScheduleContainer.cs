/*
 * Loads active schedules with their limits from storage and returns them as a cached list of
 * top-level schedules. Each loaded row gets ServiceType resolved from Objecttype, and child rows
 * are hung under their parent. The OnExecute of each top-level schedule forwards to
 * SchedularService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Common.Schedular;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

using static QuaraNo.Cms.Entities.CmsSchedularFields;

namespace QuaraNo.Cms.Threading;

public class CmsSchedularScheduleContainer : SchedularContainer
{
    /// <summary>
    /// Types implementing CmsSchedularInstance, found once and kept for the life of the container.
    /// </summary>
    private List<Type> _typeCache;
    public CmsSchedularService SchedularService { get; set; }

    protected CacheMethodOutput<List<IScheduleItem>> _cache = new()
    {
        // Entities that disturb the schedule
        Dependencies = new() { DateModified },
    };

    protected virtual List<IScheduleItem> GetSchedule(EntityHelper entityHelper)
    {
        var fields = EntityProjector<CmsSchedularModel>.CreateFromModel();

        var query = new Query()
            .SetTable(CmsSchedularFields.Table)
            .AddJoin(Relations.SchedularLimit, JoinType.Left)
            .AddCondition(Inactive == null | Inactive == false)
            .AddGroupingAndFields(fields);

        var result = fields
            .Merge(entityHelper, query);

        // Child rows are dropped from the top level, and only top-level schedules get OnExecute
        // here. The closing ToList runs the lazy Select chain while entityHelper is still open.
        return result
            .Select(m =>
            {
                m.ServiceType = !string.IsNullOrEmpty(m.Objecttype) ? ResolveType(m.Objecttype) : null;
                return m;
            })
            .Where(r => r.PkId == null)
            .Select(r =>
            {
                r.Children = result.Where(c => c.PkId == r.Id).ToList();

                r.OnExecute = (s, d) =>
                {
                    // Does nothing when SchedularService is unset, and an item that is not a
                    // CmsSchedularModel is passed on as null.
                    SchedularService?.OnExecute(s as CmsSchedularModel, d);
                };
                return r;
            })
            .Cast<IScheduleItem>()
            .ToList();
    }

    public virtual Type? ResolveType(string objectType)
    {
        // An exact FullName match among the scanned types wins; otherwise TypeResolveHelper is
        // asked.
        return GetSchedularIntancesList().FirstOrDefault(s => s.FullName == objectType) ?? TypeResolveHelper.Resolve(objectType);
    }

    protected virtual List<Type> GetSchedularIntancesList()
    {
        return _typeCache ??= Types.FindTypesWithInterface(typeof(CmsSchedularInstance)).OrderBy(m => m.FullName).ToList(); ;
    }

    public override List<IScheduleItem> ToList()
    {
        // On a cache miss, a fresh EntityHelper is created, used for one load and disposed when
        // the delegate returns.
        return _cache.GetObject(
            () =>
            {
                SchedularService?.Logger?.LogDebug("Update schedule cache");

                using var entityHelper = EntityHelper.Create();
                return GetSchedule(entityHelper);
            }
            );
    }


}
