namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// A interface for default cms sessions settings
    /// </summary>
    public interface ICmsSessionSettings
    {
        /// <summary>
        /// keyname for storing session <br />
        /// </summary>
        string? SessionCookieID { get; }

        /// <summary>
        /// Cookie prefix <br />
        /// By default domain based <br />
        /// </summary>
        string? SessionCookiePrefix { get; } 

        /// <summary>
        /// Minutes after inactivity for expiring sessions <br />
        /// Must be submited in application.json to override default values
        /// </summary>
        public int? SessionTimeout { get; }
        /// <summary>
        /// Minutes after session expiring for restoring; options are:
        /// null: inherit from parent or default 240 minutes
        /// -1 : disabled, session isn't restored after expiring
        /// 0 : disabled, session is restored until cleanup took place (90 minutes)
        /// [minutes] : enabled, restore within given minutes range
        /// </summary>
        public int? SessionExpireRestoreTimeout { get; }
        /// <summary>
        /// allow auto restore; when null will be inherited from parent or default:
        /// </summary>
        public bool? SessionAutoRestore { get; }
    }
}
