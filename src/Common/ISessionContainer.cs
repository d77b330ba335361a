using System.Globalization;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// Per-request session state. Several members change memory only, so the database stays
    /// unchanged unless the session service is used.
    /// </summary>
    public interface ISessionContainer
    {
        uint? SessionId { get; }

        uint? FkSessionCulture { get; }
                
        iAccountModel Account { get; }
        
        eSessionState? Status { get; }

        /// <summary>
        /// When true, the user must set a new password before going on.
        /// </summary>
        bool ChangePasswordRequired { get; }

        void Clear();

        /// <summary>
        /// HasSession and HasAccount are separate checks because a session can exist without an
        /// attached account.
        /// </summary>
        bool HasSession();

        bool HasAccount();

        /// <summary>
        /// SetSession and UpdateSessionEntity affect the stored session row, unlike the memory-only
        /// members below.
        /// </summary>
        void SetSession();

        void UpdateSessionEntity();

        /// <summary>
        /// Obsolete! Simple set only in memory state. Use the session service instead if database update is required.
        /// </summary>
        /// <param name="account"></param>
        void AttachAccount(iAccountModel account);

        /// <summary>
        /// Obsolete! Simple set only in memory state. Use the session service instead if database update is required.
        /// </summary>
        void DetachAccount();

        /// <summary>
        /// Obsolete! Fully should be  Set from the session provider and not directly on start.
        /// </summary>
        void Destroy();

        /// <summary>
        /// Obsolete! Simple set only in memory state. Use the session service instead if database update is required.
        /// </summary>
        void SetChangePasswordRequired(bool value);

        /// <summary>
        /// Obsolete. Doesn't update sessions! Restarts session state but doesn't update the database
        /// </summary>
        /// <param name="culture"></param>
        void SetCulture(AvailableCultures culture);

        /// <summary>
        /// Obsolete. Doesn't update sessions! Restarts session state but doesn't update the database
        /// </summary>
        /// <param name="culture"></param>
        void SetCulture(CultureInfo culture);

        /// <summary>
        /// Obsolete. To force update session set bool parameter to true. Restarts session state and updates database only updatesessions is set to true.
        /// </summary>
        /// <param name="culture"></param>
        void SetCulture(AvailableCultures culture, bool updateSession);

        /// <summary>
        /// Obsolete. To force update session set bool parameter to true. Restarts session state and updates database only updatesessions is set to true.
        /// </summary>
        /// <param name="culture"></param>
        void SetCulture(CultureInfo culture, bool updateSession);
    }
}
