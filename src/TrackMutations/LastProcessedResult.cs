/*
 * Outcome of processing one mutation: its id, the handled count, and errors keyed by handler type.
 */
using QuaraNo.Common;

namespace QuaraNo.Cms.TrackMutations;

public class LastProcessedResult : ResultBase
{
    public uint? LastProcessedId { get; set; }
    public int HandledCount { get; set; }

    public Dictionary<Type, string>? ErrorByType { get; set; }
}
