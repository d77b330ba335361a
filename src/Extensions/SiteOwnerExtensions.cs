/*
 * Finds the site owner's default icon under the web root and returns a 200×200 fit thumbnail of
 * it, or null when the path, the web root or the file is missing.
 */
using System.IO;
using QuaraNo.Common.IO;
using QuaraNo.Common.Imaging;
using QuaraNo.Cms.Mimetype;

namespace QuaraNo.Cms.Extensions
{
    public static class SiteOwnerExtensions
    {
        public static FileInfo? SiteImage(this SiteOwnerModel? siteOwner, string webroot)
        {
            var partialPath = siteOwner?.DefaultSiteIconPath;
            if (string.IsNullOrEmpty(partialPath))
                return null;

            // The icon path is resolved relative to webroot through PathHelpers.Normalize.
            var file = new FileInfo(PathHelpers.Normalize(webroot, partialPath));
            if (file == null || file.Exists == false)
                return null;

            return file.Thumbnail(ThumbnailScaling.Fit, 200, 200);
        }

        public static FileInfo? SiteImage(this SiteOwnerModel? siteOwner, CmsRequestContext requestContext)
        {
            var appInfo = requestContext.ApplicationInfo();
            // Both the icon path and the application's web root path must be non-empty before the
            // file is looked up.
            if (!string.IsNullOrEmpty(siteOwner?.DefaultSiteIconPath) && !string.IsNullOrEmpty(appInfo.WebRootPath))
                return SiteImage(siteOwner, appInfo.WebRootPath);

            return null;
        }

    }
}
