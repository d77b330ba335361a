namespace QuaraNo.Cms.Entities
{
    /// <summary>Meta field class which provides metadata information about the field.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class TrackMutationSourceFieldAttribute : Orm.Entities.EntityFieldReferenceAttribute
    {
        /// <summary>
        /// Index is referenced as an strongly typed versions by <see cref="TrackMutationSourceFieldIndex"/>
        /// </summary>
        public TrackMutationSourceFieldIndex FieldIndex { get; set; }

        /// <summary>Attribute constructor to provide information of the linked field</summary>
        public TrackMutationSourceFieldAttribute(TrackMutationSourceFieldIndex field) => FieldIndex = field;

        /// <summary>Returns the referenced entity field.</summary>
        public override Orm.Entities.iEntityField Field
        {
            // Maps each TrackMutationSourceFieldIndex value to its static descriptor on
            // TrackMutationSourceFields.
            get
            {
                switch (FieldIndex)
                {
                    case TrackMutationSourceFieldIndex.Id: return TrackMutationSourceFields.Id;
                    case TrackMutationSourceFieldIndex.Source: return TrackMutationSourceFields.Source;
                    case TrackMutationSourceFieldIndex.DateCreated: return TrackMutationSourceFields.DateCreated;
                    case TrackMutationSourceFieldIndex.DateModified: return TrackMutationSourceFields.DateModified;
                }
                // Unmatched index values return null, so every enum member needs its own case.
                return null;
            }
        }
    }
}
