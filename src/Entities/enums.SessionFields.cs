/*
 * Lists field indexes for a session record linked to SessionFields. It includes domain, account,
 * user agent and culture references.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities;

[EnumEntityFieldReferenceAttribute(typeof(SessionFields))]
public enum SessionFieldIndex
{
    Id = 1,
    Random = 2,
    FkDomain = 3,
    FkAccount = 4,
    State = 5,
    DateCreated = 6,
    DateModified = 7,
    ChangePassword = 8,
    FkUseragent = 9,
    Browser = 10,
    FkCulture = 11,
}
