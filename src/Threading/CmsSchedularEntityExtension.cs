/*
 * Decides which schedules are due and at which moments. MatchMoments maps each schedule to one run
 * time if it never ran, or else to the points stepped by GetNext from LastRunOn up to the current
 * clock. MatchScheduleOnLimits then keeps only the entries whose limits admit the run time, using
 * IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Schedular;

using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Threading;

public static class CmsSchedularEntityExtension
{

    /// <summary>
    /// Checks one limit. A set Day must equal the moment's weekday before the time window applies.
    /// With only TimeStart the start is inclusive, and with only TimeEnd the end is exclusive, so a
    /// TimeEnd of 17:00 rejects 17:00:00. A limit with no fields set admits every moment.
    /// </summary>
    public static bool IsValid(this CmsSchedularLimitModel model, DateTime moment)
    {
        if (model.Day != null)
            if (model.Day != moment.DayOfWeek)
                return false;

        if (model.TimeStart != null && model.TimeEnd != null)
            return moment.InBetween(model.TimeStart.Value, model.TimeEnd.Value);

        if (model.TimeStart != null && !(model.TimeStart <= moment.TimeOfDay))
            return false;

        if (model.TimeEnd != null)
            return model.TimeEnd > moment.TimeOfDay;

        return true;
    }

    public static Dictionary<CmsSchedularModel, List<DateTime>> MatchMoments(this List<CmsSchedularModel> activeScheduleLines, DateTime runTime)
    {
        var @return = new Dictionary<CmsSchedularModel, List<DateTime>>();

        // Dictionary.Add throws if a schedule is listed twice, and entries whose proposal list is
        // empty are left out.
        foreach (var item in activeScheduleLines)
            if (!item.LastRunOn.HasValue)
                @return.Add(item, new List<DateTime> { runTime });
            else
            {
                var list = item.CreateProposalList(item.LastRunOn);
                if (!list.IsEmpty())
                    @return.Add(item, list);
            }

        return @return;
    }

    public static List<DateTime>? CreateProposalList(this CmsSchedularModel schedule, DateTime? lastProcessed)
    {
        var now = DateTime.Now;

        if (schedule.LastRunOn > now)
            return null;

        return ProposalList(schedule, lastProcessed);
    }


    private static List<DateTime>? ProposalList(this CmsSchedularModel schedule, DateTime? dateFrom)
    {
        var now = DateTime.Now;

        var list = new List<DateTime>();

        // Requires LastRunOn to have a value. Example: LastRunOn 10:00:00, Hour term, Quantity 1,
        // dateFrom 10:00:00 and now 12:30. The loop gives 10:00 (skipped, since it is not later
        // than dateFrom), then 11:00 and 12:00; 13:00 is past now and ends the loop.
        var currentTimePoint = schedule.LastRunOn!.Value.RoundToSecond();

        if (currentTimePoint > now)
            return null;

        while (currentTimePoint <= now)
        {
            if (dateFrom == null || currentTimePoint > dateFrom.Value)
                list.Add(currentTimePoint);
            var nextTimePoint = schedule.GetNext(currentTimePoint);
            if (nextTimePoint <= currentTimePoint)
                break;
            currentTimePoint = nextTimePoint;
        }

        return list;
    }

    public static DateTime GetNext(this CmsSchedularModel schedule, DateTime from)
    {
        // A missing Quantity counts as 1; a Quantity of 0 returns the same moment and the loop
        // above stops stepping there.
        var number = (int)(schedule.Quantity ?? 1);

        switch (schedule.Term)
        {
            case SchedularTerm.Year:
                return from.AddYears(number);

            // AddMonths clamps to the month's end and each step starts from the previous point, so
            // Jan 31 steps to Feb 28 in a non-leap year and then to Mar 28.
            case SchedularTerm.Month:
                return from.AddMonths(number);

            case SchedularTerm.Week:
                return from.AddWeeks(number);

            case SchedularTerm.Day:
                return from.AddDays(number);

            case SchedularTerm.Hour:
                return from.AddHours(number);

            case SchedularTerm.Minute:
                return from.AddMinutes(number);
        }

        throw new NotSupportedException();
    }
    public static Dictionary<CmsSchedularModel, List<DateTime>> MatchScheduleOnLimits(this Dictionary<CmsSchedularModel, List<DateTime>> schedules, DateTime runTime)
    {
        // A limit admits the schedule only if it is a CmsSchedularLimitModel that passes IsValid,
        // and one passing limit is enough.
        return schedules
            .Where(m => m.Key.Limits.IsEmpty() || m.Key.Limits.FirstOrDefault(l => l is CmsSchedularLimitModel limit && limit.IsValid(runTime)) != null)
            .ToDictionary(k => k.Key, v => v.Value);
    }
}
