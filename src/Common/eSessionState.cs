/*
 * Session states start at 1, so the default value 0 names no state.
 */
namespace QuaraNo.Cms.Common
{
    public enum eSessionState
    {
        Active = 1,
        Expired = 2,
        Deleted = 3,
        LoggedOut = 4,
        Invalid = 5,
    }
}
