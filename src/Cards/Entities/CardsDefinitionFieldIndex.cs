/*
 * Numbers the nine card definition columns from 1 with no 0 member, and links the enum to
 * CardsDefinitionFields.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cards.Entities
{
    [EnumEntityFieldReference(typeof(CardsDefinitionFields))]
    public enum CardsDefinitionFieldIndex
    {
        Id = 1,
        Label = 2,
        Relates = 3,
        FkNotifyAccount = 4,
        FkNotifyAuthorization = 5,
        FkNotifyMsgThread = 6,
        DateLast = 7,
        DateCreated = 8,
        DateModified = 9
    }
}
