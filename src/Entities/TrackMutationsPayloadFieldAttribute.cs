namespace QuaraNo.Cms.Entities
{
    /// <summary>Meta field class which provides metadata information about the field.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class TrackMutationsPayloadFieldAttribute : Orm.Entities.EntityFieldReferenceAttribute
    {
        /// <summary>
        /// Index is referenced as an strongly typed versions by <see cref="TrackMutationsPayloadFieldIndex"/>
        /// </summary>
        public TrackMutationsPayloadFieldIndex FieldIndex { get; set; }

        /// <summary>Attribute constructor to provide information of the linked field</summary>
        public TrackMutationsPayloadFieldAttribute(TrackMutationsPayloadFieldIndex field) => FieldIndex = field;

        /// <summary>Returns the referenced entity field.</summary>
        public override Orm.Entities.iEntityField Field
        {
            // Maps each TrackMutationsPayloadFieldIndex value to its static descriptor on
            // TrackMutationsPayloadFields.
            get
            {
                switch (FieldIndex)
                {
                    case TrackMutationsPayloadFieldIndex.Id: return TrackMutationsPayloadFields.Id;
                    case TrackMutationsPayloadFieldIndex.FkTrackMutations: return TrackMutationsPayloadFields.FkTrackMutations;
                    case TrackMutationsPayloadFieldIndex.Payload: return TrackMutationsPayloadFields.Payload;
                }
                // Any index without a case returns null instead of failing.
                return null;
            }
        }
    }
}
