/*
 * Entity for one schedule row, mapped field by field through CmsSchedularField indexes, with its
 * time limits projected as CmsSchedularLimitModel items. Term, Quantity and LastRunOn drive the
 * stepping in GetNext and ProposalList. The container fills ServiceType and Children after
 * loading.
 */
using System.Runtime.Serialization;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Schedular;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Threading; 

public class CmsSchedularModel : ScheduleItem
{
    [IgnoreDataMember]
    public override bool HasRun { get; set; }

    [EntityProjector(true)]
    [CmsSchedularField(CmsSchedularFieldIndex.Id)]
    public uint? Id { get; set; }

    /// <summary>
    /// A null PkId marks a top-level schedule. Other rows are attached to the Children of the
    /// schedule whose Id equals their PkId.
    /// </summary>
    [CmsSchedularField(CmsSchedularFieldIndex.PkId)]
    public uint? PkId { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Prio)]
    public uint? Prio { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.FkDomain)]
    public uint? FkDomain { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Catchup)]
    public override SchedularCatchup? Catchup { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Term)]
    public override SchedularTerm? Term { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Quantity)]
    public override uint? Quantity { get; set; }

    /// <summary>
    /// Null makes MatchMoments propose a single run at the run time; otherwise stepping starts from
    /// here.
    /// </summary>
    [CmsSchedularField(CmsSchedularFieldIndex.LastRunOn)]
    public override DateTime? LastRunOn { get; set; }

    /// <summary>
    /// Label and Objecttype both carry the Objecttype field index.
    /// </summary>
    [CmsSchedularField(CmsSchedularFieldIndex.Objecttype)]
    public override string Label { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Objecttype)]
    public string Objecttype { get; set; }

    [IgnoreDataMember]
    public override Type? ServiceType { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Inactive)]
    public override bool Inactive { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.FkAccount)]
    public uint? FkAccount { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.Parameters)]
    public string Parameters { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.DateCreated)]
    public DateTime? DateCreated { get; set; }

    [CmsSchedularField(CmsSchedularFieldIndex.DateModified)]
    public DateTime? DateModified { get; set; }
    /// <summary>
    /// Only CmsSchedularLimitModel items take part in MatchScheduleOnLimits, and an empty list
    /// admits every run time.
    /// </summary>
    [EntityProjector(EnumerableType = typeof(CmsSchedularLimitModel))]
    public override List<IScheduleItemPeriod>? Limits { get; set; }

    public List<CmsSchedularModel>? Children { get; set; }
}
