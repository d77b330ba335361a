using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// Application states which can be *cached (not saved).
    /// </summary>
    public enum CmsApplicationState
    {
        /// <summary>
        /// States are cached only and never saved; Unknown is the default.
        /// </summary>
        [EnumDefaultValue]
        Unknown = 0,
        Initializing,
        Active,
        Error,
        Maintenance,
    }
}
