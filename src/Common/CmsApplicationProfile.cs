using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// Application profile set in global or per instance configuration files.
    /// When launch versions are different from databases, the application cannot continue.
    /// All other information is optional and does not stop the application from operating.
    /// </summary>
    public enum CmsApplicationBuild
    {
        Debug = 0,
        Release,
        Other,
    }

    /// <summary>
    /// Application profile set in global or per instance configuration files.
    /// When launch versions are different from databases, the application cannot continue.
    /// All other information is optional and does not stop the application from operating.
    /// </summary>
    public enum CmsApplicationProfile
    {
        [EnumDefaultValue]
        Development = 0,
        Test,
        Beta = 1,
        Staging = 1,
        Production,
    }
}
