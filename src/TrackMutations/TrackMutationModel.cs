/*
 * Projection target for one tracking row joined with its source, filled by
 * MutationTracker.GetMutationByID; each property's attribute picks its column.
 */
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.TrackMutations
{
    public class TrackMutationModel
    {
        [TrackMutationsField(TrackMutationsFieldIndex.Id)]
        public uint? Id { get; set; }

        /// <summary>
        /// Read from the source table's Id through the join, not from the tracking row's own
        /// FkSource column.
        /// </summary>
        [TrackMutationSourceField(TrackMutationSourceFieldIndex.Id)]
        public uint? FkSource { get; set; }

        [TrackMutationsField(TrackMutationsFieldIndex.FkMutation)]
        public uint? FkMutation { get; set; }

        [TrackMutationsField(TrackMutationsFieldIndex.Mutation)]
        public TypeOfMutation TypeOfMutation { get; set; }
    }
}
