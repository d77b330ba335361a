/*
 * Maps the hosting environment name to a CMS profile once, at construction. Production maps to
 * Production, Staging to Test, and every other name, including custom ones, to Development.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
namespace QuaraNo.Cms.Common
{
    public class CmsApplicationProfileService
    {
        public CmsApplicationProfileService(IWebHostEnvironment env)
        {
            if (env.IsProduction())
            {
                this.ApplicationProfile = CmsApplicationProfile.Production;
            }
            else if (env.IsStaging())
            {
                this.ApplicationProfile = CmsApplicationProfile.Test;
            }
            else
            {
                //Is Development
                this.ApplicationProfile = CmsApplicationProfile.Development;
            }
        }

        public CmsApplicationProfile ApplicationProfile { get; private set; }
    }
}
