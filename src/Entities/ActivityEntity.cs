/*
 * Typed wrapper over one activity row: a display label, an object type name, a referenced property
 * and table, and the time it was stored. All properties forward to the inherited GetValue<T> and
 * indexer with the matching ActivityFields key. The entity is a thin view over values held by the
 * base.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class ActivityEntity : EntityBase
    {
        public ActivityEntity() : base(ActivityFields.Table)
        {

        }


        /// <summary>
        /// Object id
        /// </summary>
        public UInt32 Id
        {
            get { return GetValue<UInt32>(ActivityFields.Id.Field); }
            set { this[ActivityFields.Id.Field] = value; }
        }


        /// <summary>
        /// display name
        /// </summary>
        public string Label
        {
            get { return GetValue<string>(ActivityFields.Label.Field); }
            set { this[ActivityFields.Label.Field] = value; }
        }


        /// <summary>
        /// Object type in code base
        /// </summary>
        public string ObjectType
        {
            // Kept as a plain string; nothing here resolves it to a runtime type.
            get { return GetValue<string>(ActivityFields.ObjectType.Field); }
            set { this[ActivityFields.ObjectType.Field] = value; }
        }


        /// <summary>
        /// Reference Property
        /// </summary>
        public string ReferencedProperty
        {
            get { return GetValue<string>(ActivityFields.ReferencedProperty.Field); }
            set { this[ActivityFields.ReferencedProperty.Field] = value; }
        }


        /// <summary>
        /// Pairs with ReferencedProperty above, and both are free strings with no check that the
        /// named table or property exists.
        /// </summary>
        public string ReferencedTable
        {
            get { return GetValue<string>(ActivityFields.ReferencedTable.Field); }
            set { this[ActivityFields.ReferencedTable.Field] = value; }
        }


        /// <summary>
        /// When was the activity stored
        /// </summary>
        public DateTime? DateModified
        {
            get { return GetValue<DateTime?>(ActivityFields.DateModified.Field); }
            set { this[ActivityFields.DateModified.Field] = value; }
        }
    }
}
