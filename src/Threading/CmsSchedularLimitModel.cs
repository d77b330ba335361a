/*
 * Holds one time limit of a schedule. Its start and end are exposed both as TimeSpan values and as
 * hh:mm strings over the same backing fields, so setting either form changes the other.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.Runtime.Serialization;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Schedular;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Threading;

public class CmsSchedularLimitModel : ScheduleItemPeriod
{
    [EntityProjector(true)]
    [CmsSchedularLimitField(CmsSchedularLimitFieldIndex.Id)]
    public uint Id { get; set; }

    [CmsSchedularLimitField(CmsSchedularLimitFieldIndex.FkCmsSchedular)]
    public uint? FkCmsSchedular { get; set; }

    [CmsSchedularLimitField(CmsSchedularLimitFieldIndex.Day)]
    public override DayOfWeek? Day { get; set; }

    private TimeSpan? _timeStart;

    /// <summary>
    /// This is the string form used for storage. It formats without seconds, so 08:30:45 reads back
    /// as 08:30. A null or empty value clears the time, and TimeSpan.Parse throws on text it cannot
    /// read.
    /// </summary>
    [BindNever]
    [IgnoreDataMember]
    [CmsSchedularLimitField(CmsSchedularLimitFieldIndex.TimeStart)]
    public virtual string? _TimeStart
    {
        get
        {
            return _timeStart?.ToString(@"hh\:mm");
        }
        set
        {
            _timeStart = string.IsNullOrEmpty(value) ? null : TimeSpan.Parse(value);
        }
    }


    private TimeSpan? _timeEnd;

    /// <summary>
    /// Uses the same conversion as _TimeStart, for the end of the window.
    /// </summary>
    [BindNever]
    [IgnoreDataMember]
    [CmsSchedularLimitField(CmsSchedularLimitFieldIndex.TimeEnd)]
    public virtual string? _TimeEnd
    {
        get
        {
            return _timeEnd?.ToString(@"hh\:mm");
        }
        set
        {
            _timeEnd = string.IsNullOrEmpty(value) ? null : TimeSpan.Parse(value);
        }
    }

    public override TimeSpan? TimeStart { get => _timeStart; set => _timeStart = value; }
    public override TimeSpan? TimeEnd { get => _timeEnd; set => _timeEnd = value; }
}
