/*
 * Resolves a path against either the web root or the application root of the request's application
 * info, normalizing it through PathHelpers.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Common.IO;


namespace QuaraNo.Cms;

public static class CmsRequestContextExtensions
{
    public static string WebrootFile(this CmsRequestContext requestContext, string path)
    {
        var applicationInfo = requestContext.ApplicationInfo();
        return PathHelpers.Normalize(applicationInfo.WebRootPath, path);
    }

    /// <summary>
    /// Same as WebrootFile, but the path is based on ApplicationRootPath instead.
    /// </summary>
    public static string ApplicationRootFile(this CmsRequestContext requestContext, String path)
    {
        var applicationInfo = requestContext.ApplicationInfo();
        return PathHelpers.Normalize(applicationInfo.ApplicationRootPath, path);
    }
}
