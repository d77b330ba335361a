namespace QuaraNo.Cms.Entities
{
    /// <summary>Meta field class which provides metadata information about the field.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MediaLibraryFieldAttribute : Orm.Entities.EntityFieldReferenceAttribute
    {
        /// <summary>
        /// Index is referenced as an strongly typed versions by <see cref="MediaLibraryFieldIndex"/>
        /// </summary>
        public MediaLibraryFieldIndex FieldIndex { get; set; }

        /// <summary>Attribute constructor to provide information of the linked field</summary>
        public MediaLibraryFieldAttribute(MediaLibraryFieldIndex field) => FieldIndex = field;

        /// <summary>Returns the referenced entity field.</summary>
        public override Orm.Entities.iEntityField Field
        {
            // Maps each MediaLibraryFieldIndex value to its static descriptor on
            // MediaLibraryFields; unlike the tracking attributes, this attribute allows only one
            // use per property.
            get
            {
                switch (FieldIndex)
                {
                    case MediaLibraryFieldIndex.Id: return MediaLibraryFields.Id;
                    case MediaLibraryFieldIndex.Filename: return MediaLibraryFields.Filename;
                    case MediaLibraryFieldIndex.FkMimetype: return MediaLibraryFields.FkMimetype;
                    case MediaLibraryFieldIndex.Gravity: return MediaLibraryFields.Gravity;
                    case MediaLibraryFieldIndex.ImageWidth: return MediaLibraryFields.ImageWidth;
                    case MediaLibraryFieldIndex.ImageHeight: return MediaLibraryFields.ImageHeight;
                    case MediaLibraryFieldIndex.Description: return MediaLibraryFields.Description;
                    case MediaLibraryFieldIndex.DateCreated: return MediaLibraryFields.DateCreated;
                    case MediaLibraryFieldIndex.DateModified: return MediaLibraryFields.DateModified;
                }
                // An index value without a case returns null.
                return null;
            }
        }
    }
}
