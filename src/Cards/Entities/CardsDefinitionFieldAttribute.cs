/*
 * Property attribute that names one card definitions column by a CardsDefinitionFieldIndex value.
 * On each read of Field, it resolves that value to the matching CardsDefinitionFields member.
 * AllowMultiple lets one property carry several such references.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CardsDefinitionFieldAttribute : EntityFieldReferenceAttribute
    {
        public CardsDefinitionFieldIndex FieldIndex { get; set; }

        /// <summary>
        /// FieldIndex also has a public setter, so it can change after construction. Field always
        /// follows its current value.
        /// </summary>
        public CardsDefinitionFieldAttribute(CardsDefinitionFieldIndex field)
        {
            this.FieldIndex = field;
        }

        public override iEntityField Field
        {
            get
            {
                // Each of the nine enum members has one case. A value cast from any other integer,
                // such as 0 or 10, falls through to null, so callers must allow for a null Field.
                switch (this.FieldIndex)
                {
                    case CardsDefinitionFieldIndex.Id:
                        return CardsDefinitionFields.Id;
                    case CardsDefinitionFieldIndex.Label:
                        return CardsDefinitionFields.Label;
                    case CardsDefinitionFieldIndex.Relates:
                        return CardsDefinitionFields.Relates;
                    case CardsDefinitionFieldIndex.FkNotifyAccount:
                        return CardsDefinitionFields.FkNotifyAccount;
                    case CardsDefinitionFieldIndex.FkNotifyAuthorization:
                        return CardsDefinitionFields.FkNotifyAuthorization;
                    case CardsDefinitionFieldIndex.FkNotifyMsgThread:
                        return CardsDefinitionFields.FkNotifyMsgThread;
                    case CardsDefinitionFieldIndex.DateLast:
                        return CardsDefinitionFields.DateLast;
                    case CardsDefinitionFieldIndex.DateCreated:
                        return CardsDefinitionFields.DateCreated;
                    case CardsDefinitionFieldIndex.DateModified:
                        return CardsDefinitionFields.DateModified;
                }
                return null;
            }
        }
    }
}
