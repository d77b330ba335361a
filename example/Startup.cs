/*
 * Startup that only passes the environment and configuration on to CmsStartupBase.
 */
namespace QuaraNo.Cms.Example;

public class Startup : CmsStartupBase
{
    public Startup(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
    {
    }
}
