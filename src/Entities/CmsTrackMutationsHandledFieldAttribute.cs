namespace QuaraNo.Cms.Entities
{
    /// <summary>Meta field class which provides metadata information about the field.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CmsTrackMutationsHandledFieldAttribute : Orm.Entities.EntityFieldReferenceAttribute
    {
        /// <summary>
        /// Index is referenced as an strongly typed versions by <see cref="CmsTrackMutationsHandledFieldIndex"/>
        /// </summary>
        public CmsTrackMutationsHandledFieldIndex FieldIndex { get; set; }

        /// <summary>Attribute constructor to provide information of the linked field</summary>
        public CmsTrackMutationsHandledFieldAttribute(CmsTrackMutationsHandledFieldIndex field) => FieldIndex = field;

        /// <summary>Returns the referenced entity field.</summary>
        public override Orm.Entities.iEntityField Field
        {
            // Resolves the enum stored on the attribute to the static field descriptor on
            // CmsTrackMutationsHandledFields, so an attribute can name a field without a direct
            // reference to the field object.
            get
            {
                switch (FieldIndex)
                {
                    case CmsTrackMutationsHandledFieldIndex.Id: return CmsTrackMutationsHandledFields.Id;
                    case CmsTrackMutationsHandledFieldIndex.FkMutation: return CmsTrackMutationsHandledFields.FkMutation;
                    case CmsTrackMutationsHandledFieldIndex.FkInstance: return CmsTrackMutationsHandledFields.FkInstance;
                    case CmsTrackMutationsHandledFieldIndex.State: return CmsTrackMutationsHandledFields.State;
                }
                // An index value with no case here yields null rather than throwing, so adding an
                // enum member without a matching case silently loses that field.
                return null;
            }
        }
    }
}
